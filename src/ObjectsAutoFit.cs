using UnityEngine;
using UnityEngine.UI;

public class ObjectsAutoFit : MonoBehaviour
{

	private GameObject roomObject;
	public GameObject tragetWalls;
	GameObject[] walls;

	private Renderer wallCollider;
	private Renderer objectCollider;

	public void GetWalls (GameObject roomObj)
	{
		walls = GameObject.FindGameObjectsWithTag("Wall");

		roomObject = roomObj;
		objectCollider = roomObject.GetComponent<Renderer>();
	}

	public void FitToWall ()
	{
		string targetWall = null;
		bool inWall = false;
		GameObject brushObj = GameObject.Find( "Brush_" + roomObject.name );

		foreach ( GameObject wall in walls )
		{
			wallCollider = wall.GetComponent<Renderer>();
			
			if(wallCollider.bounds.Intersects(objectCollider.bounds) && wall.GetComponent<MeshRenderer>().enabled)
			{
                inWall = true;
				switch ( wall.name )
				{
					case "northWall":
						targetWall = "tragetNorthWall";
						roomObject.transform.position = new Vector3( roomObject.transform.position.x,
						                                            roomObject.transform.position.y,
						                                            wall.transform.position.z );
						roomObject.transform.rotation = Quaternion.Euler( roomObject.transform.eulerAngles.x, 
						                                                 90, 
						                                                 roomObject.transform.eulerAngles.z );
						brushObj.transform.position = new Vector3( - objectCollider.bounds.center.x, 
						                                          objectCollider.bounds.center.y, 
						                                          0 );
						break;
					case "eastWall":
						targetWall = "tragetEastWall";
						roomObject.transform.position = new Vector3( wall.transform.position.x,
						                                            roomObject.transform.position.y,
										                            roomObject.transform.position.z );
						roomObject.transform.rotation = Quaternion.Euler( roomObject.transform.eulerAngles.x, 
						                                                 180, 
						                                                 roomObject.transform.eulerAngles.z );
						brushObj.transform.position = new Vector3( objectCollider.bounds.center.z, 
						                                          objectCollider.bounds.center.y, 
						                                           0 );
						break;
					case "southWall":
						targetWall = "tragetSouthWall";
						roomObject.transform.position = new Vector3( roomObject.transform.position.x,
					                                          roomObject.transform.position.y,
					                                          wall.transform.position.z );
						roomObject.transform.rotation = Quaternion.Euler( roomObject.transform.eulerAngles.x, 
						                                                 -90, 
						                                                 roomObject.transform.eulerAngles.z );
						brushObj.transform.position = new Vector3( objectCollider.bounds.center.x, 
						                                          objectCollider.bounds.center.y, 
						                                          0 );
						break;
					case "westWall":
						targetWall = "tragetWestWall";
						roomObject.transform.position = new Vector3( wall.transform.position.x,
					                                          roomObject.transform.position.y,
					                                          roomObject.transform.position.z );
						roomObject.transform.rotation = Quaternion.Euler( roomObject.transform.eulerAngles.x, 
						                                                 0, 
						                                                 roomObject.transform.eulerAngles.z );
						brushObj.transform.position = new Vector3( - objectCollider.bounds.center.z, 
						                                          objectCollider.bounds.center.y, 
						                                           0 );
						break;
				}
				
				brushObj.transform.parent = GameObject.Find( targetWall ).transform;
                break;
			}
		}

        if( !inWall )
        {
            brushObj.transform.parent = tragetWalls.transform;
            brushObj.transform.position = new Vector3( 500, 500, 500 );
        }
	
	}

	public void LimitAutoFitObjects ( bool canEC)
	{
		
		GameObject targetObj = GameObject.Find("Brush_" + roomObject.name ).transform.parent.gameObject;

		float minLimitScale = targetObj.transform.localScale.x / 2 - 4.1f;
		float maxLimitScale = targetObj.transform.localScale.y / 2;

		float postionCaliberator;
		float minWallDimension;

		if(targetObj.name == "tragetNorthWall" ||
		   targetObj.name == "tragetSouthWall")
		{
			postionCaliberator = objectCollider.bounds.max.x;
			minWallDimension = objectCollider.bounds.min.x;
			if(minLimitScale < postionCaliberator)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x - postionCaliberator + minLimitScale,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z);
			}

			if(-minLimitScale > minWallDimension)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x - minWallDimension - minLimitScale,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z);
			}

		}
		else if(targetObj.name == "tragetEastWall" ||
		        targetObj.name == "tragetWestWall")
		{
			postionCaliberator = objectCollider.bounds.max.z;
			minWallDimension = objectCollider.bounds.min.z;
			if( minLimitScale < postionCaliberator )
			{
				roomObject.transform.position = new Vector3( roomObject.transform.position.x,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z - postionCaliberator + minLimitScale);
			}
			
			if( -minLimitScale > minWallDimension )
			{
				roomObject.transform.position = new Vector3( roomObject.transform.position.x,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z - minWallDimension - minLimitScale);
			}
			
		}

		if ( targetObj.tag == "TragetWall" && canEC )
        {
			postionCaliberator = objectCollider.bounds.max.y;
			minWallDimension = objectCollider.bounds.min.y;
			
			if(maxLimitScale < postionCaliberator)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x,
				                                            roomObject.transform.position.y - postionCaliberator + maxLimitScale,
				                                            roomObject.transform.position.z);
			}
			
			if(-maxLimitScale > minWallDimension)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x,
				                                            roomObject.transform.position.y - minWallDimension - maxLimitScale,
				                                            roomObject.transform.position.z);
			}

        }

	}

	public void UndoFitToWall (GameObject undoObject)
	{
	
		GameObject brushObj = GameObject.Find("Brush_" + undoObject.name );
		undoObject.GetComponent<BoxCollider>().enabled = true;
		Renderer undoObjectCollider = undoObject.GetComponent<Renderer>();
		string targetWall = null;

		foreach ( GameObject wall in walls )
		{
			wallCollider = wall.GetComponent<Renderer>();

			if(wallCollider.bounds.Intersects(undoObjectCollider.bounds))
			{
				
				switch ( wall.name )
				{
				case "northWall":
					targetWall = "tragetNorthWall";
					undoObject.transform.position = new Vector3( undoObject.transform.position.x,
					                                            undoObject.transform.position.y,
					                                            wall.transform.position.z );
					undoObject.transform.rotation = Quaternion.Euler( undoObject.transform.eulerAngles.x, 
					                                                 90, 
					                                                 undoObject.transform.eulerAngles.z );
					brushObj.transform.position = new Vector3( - undoObjectCollider.bounds.center.x, 
					                                 undoObjectCollider.bounds.center.y, 
					                                 0 );
					break;
				case "eastWall":
					targetWall = "tragetEastWall";
					undoObject.transform.position = new Vector3( wall.transform.position.x,
					                                             undoObject.transform.position.y,
					                                            undoObject.transform.position.z );
					undoObject.transform.rotation = Quaternion.Euler( undoObject.transform.eulerAngles.x, 
					                                                 180, 
					                                                 undoObject.transform.eulerAngles.z );
					brushObj.transform.position = new Vector3( undoObjectCollider.bounds.center.z, 
					                                          undoObjectCollider.bounds.center.y, 
					                                           0 );
					break;
				case "southWall":
					targetWall = "tragetSouthWall";
					undoObject.transform.position = new Vector3( undoObject.transform.position.x,
					                                            undoObject.transform.position.y,
					                                            wall.transform.position.z );
					undoObject.transform.rotation = Quaternion.Euler( undoObject.transform.eulerAngles.x, 
					                                                 -90, 
					                                                 undoObject.transform.eulerAngles.z );
					brushObj.transform.position = new Vector3( undoObjectCollider.bounds.center.x, 
					                                          undoObjectCollider.bounds.center.y, 
					                                          0 );
					break;
				case "westWall":
					targetWall = "tragetWestWall";
					undoObject.transform.position = new Vector3( wall.transform.position.x,
					                                            undoObject.transform.position.y,
					                                            undoObject.transform.position.z );
					undoObject.transform.rotation = Quaternion.Euler( undoObject.transform.eulerAngles.x, 
					                                                 0, 
					                                                 undoObject.transform.eulerAngles.z );
					brushObj.transform.position = new Vector3( - undoObjectCollider.bounds.center.z, 
					                                          undoObjectCollider.bounds.center.y, 
					                                           0 );
					break;
				}
				brushObj.transform.parent = GameObject.Find( targetWall ).transform;
				undoObject.GetComponent<BoxCollider>().enabled = undoObject.GetComponent<MeshCollider>().enabled;

				break;
			}
		}
	
	}

	public void SetParent ( string childName, string parentName )
	{
		GameObject childObject = GameObject.Find("Brush_" + childName );
		GameObject parentObject = GameObject.Find( parentName );

		childObject.transform.parent = parentObject.transform;
	}
}
