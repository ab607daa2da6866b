/*
 * Snaps a placed room object flat against the first visible wall its bounds overlap and turns it
 * to face into the room. It also moves a matching "Brush_" object, found by name, into that wall's
 * 2D plane and parents it under a per-wall target. GetWalls must run first, because it caches the
 * tagged walls and the object's Renderer that FitToWall and LimitAutoFitObjects read.
 * LimitAutoFitObjects then shifts the object back inside the wall's extent, using the brush's
 * parent (set by FitToWall) to choose which axes to clamp. UndoFitToWall repeats the snap for a
 * given object, and SetParent reattaches a brush by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectsAutoFit : MonoBehaviour
{

	/// <summary>
	/// The object being fitted; set by GetWalls and read by FitToWall and LimitAutoFitObjects.
	/// </summary>
	private GameObject roomObject;
	/// <summary>
	/// Parent the brush falls back to when FitToWall finds no visible wall overlapping the object.
	/// </summary>
	public GameObject tragetWalls;
	/// <summary>
	/// Snapshot of the objects tagged "Wall" when GetWalls ran; walls tagged later are not seen
	/// until GetWalls runs again.
	/// </summary>
	GameObject[] walls;

	/// <summary>
	/// Scratch reference reused across loops; after a loop it holds the last wall tested.
	/// </summary>
	private Renderer wallRenderer;
	private Renderer objectRenderer;

	/// <summary>
	/// Must run before FitToWall and LimitAutoFitObjects, which read the wall array and the
	/// object's Renderer set here.
	/// </summary>
	public void GetWalls (GameObject roomObj)
	{
		walls = GameObject.FindGameObjectsWithTag("Wall");

		roomObject = roomObj;
		objectRenderer = roomObject.GetComponent<Renderer>();
	}

	/// <summary>
	/// Tests walls in array order and acts only on the first whose bounds intersect the object's
	/// bounds and whose MeshRenderer is enabled, so a hidden wall never captures the object. Only
	/// the coordinate normal to that wall is copied from the wall; the object's other coordinates
	/// are kept.
	/// </summary>
	public void FitToWall ()
	{
		string targetWall = null;
		bool inWall = false;
		// The brush is paired with the room object only through the "Brush_" + name convention,
		// the same lookup SaveDesign uses.
		GameObject brushObj = GameObject.Find( "Brush_" + roomObject.name );

		foreach ( GameObject wall in walls )
		{
			wallRenderer = wall.GetComponent<Renderer>();
			
			// These are axis-aligned bounds, so an object near a corner can overlap two walls; the
			// break below makes the first one in the array win.
			if(wallRenderer.bounds.Intersects(objectRenderer.bounds) && wall.GetComponent<MeshRenderer>().enabled)
			{
                inWall = true;
				switch ( wall.name )
				{
					case "northWall":
						targetWall = "tragetNorthWall";
						// North and south walls are perpendicular to z, so only z is replaced with
						// the wall's z; east and west replace x instead.
						roomObject.transform.position = new Vector3( roomObject.transform.position.x,
						                                            roomObject.transform.position.y,
						                                            wall.transform.position.z );
						// Only the yaw is set: 90 for north, 180 for east, -90 for south and 0 for
						// west. Pitch and roll are kept.
						roomObject.transform.rotation = Quaternion.Euler( roomObject.transform.eulerAngles.x, 
						                                                 90, 
						                                                 roomObject.transform.eulerAngles.z );
						// The brush lies in the wall's own plane with z always 0. Its x comes from
						// the object's world centre: negated x for north, z for east, x for south
						// and negated z for west. For example, a north-wall object centred at
						// world x = 3 puts the brush at x = -3.
						brushObj.transform.position = new Vector3( - objectRenderer.bounds.center.x, 
						                                          objectRenderer.bounds.center.y, 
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
						brushObj.transform.position = new Vector3( objectRenderer.bounds.center.z, 
						                                          objectRenderer.bounds.center.y, 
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
						brushObj.transform.position = new Vector3( objectRenderer.bounds.center.x, 
						                                          objectRenderer.bounds.center.y, 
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
						brushObj.transform.position = new Vector3( - objectRenderer.bounds.center.z, 
						                                          objectRenderer.bounds.center.y, 
						                                           0 );
						break;
				}
				
				// This parent is what LimitAutoFitObjects later reads to decide which wall's axes
				// and size to clamp against.
				brushObj.transform.parent = GameObject.Find( targetWall ).transform;
                // Stops at the first matching wall so later walls cannot re-snap the object.
                break;
			}
		}

        // No visible wall overlapped, so the brush is moved under tragetWalls and placed at (500,
        // 500, 500).
        if( !inWall )
        {
            brushObj.transform.parent = tragetWalls.transform;
            brushObj.transform.position = new Vector3( 500, 500, 500 );
        }
	
	}

	/// <summary>
	/// Shifts the object so its bounds stay within a band centred on world 0 along the wall's
	/// horizontal axis. It also clamps vertically when canEC is true and the target is tagged
	/// "TragetWall". The horizontal half-width is half the target's local x scale minus 4.1; the
	/// vertical one is half its local y scale.
	/// </summary>
	public void LimitAutoFitObjects ( bool canEC)
	{
		
		// The wall is identified through the brush's parent, so FitToWall must already have
		// attached the brush.
		GameObject targetObj = GameObject.Find("Brush_" + roomObject.name ).transform.parent.gameObject;

		// For a target of local scale (20, 10, ·) the horizontal limit is 20 / 2 - 4.1 = 5.9 and
		// the vertical limit is 5.
		float minLimitScale = targetObj.transform.localScale.x / 2 - 4.1f;
		float maxLimitScale = targetObj.transform.localScale.y / 2;

		float objectMax;
		float objectMin;

		// North and south walls run along x, so x bounds are clamped; east and west walls run
		// along z.
		if(targetObj.name == "tragetNorthWall" ||
		   targetObj.name == "tragetSouthWall")
		{
			objectMax = objectRenderer.bounds.max.x;
			objectMin = objectRenderer.bounds.min.x;
			// Moves the object back so its max edge sits at +minLimitScale. For example, with a
			// limit of 5.9 and max x = 7, x shifts by 5.9 - 7 = -1.1.
			if(minLimitScale < objectMax)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x - objectMax + minLimitScale,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z);
			}

			// Moves the object forward so its min edge sits at -minLimitScale.
			if(-minLimitScale > objectMin)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x - objectMin - minLimitScale,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z);
			}

		}
		else if(targetObj.name == "tragetEastWall" ||
		        targetObj.name == "tragetWestWall")
		{
			objectMax = objectRenderer.bounds.max.z;
			objectMin = objectRenderer.bounds.min.z;
			if( minLimitScale < objectMax )
			{
				roomObject.transform.position = new Vector3( roomObject.transform.position.x,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z - objectMax + minLimitScale);
			}
			
			if( -minLimitScale > objectMin )
			{
				roomObject.transform.position = new Vector3( roomObject.transform.position.x,
				                                            roomObject.transform.position.y,
				                                            roomObject.transform.position.z - objectMin - minLimitScale);
			}
			
		}

		// Vertical clamping is gated by canEC and by the target's tag. For example, with a limit
		// of 5 and bounds max y = 6, the object moves down by 1.
		if ( targetObj.tag == "TragetWall" && canEC )
        {
			objectMax = objectRenderer.bounds.max.y;
			objectMin = objectRenderer.bounds.min.y;
			
			if(maxLimitScale < objectMax)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x,
				                                            roomObject.transform.position.y - objectMax + maxLimitScale,
				                                            roomObject.transform.position.z);
			}
			
			if(-maxLimitScale > objectMin)
			{
				roomObject.transform.position = new Vector3(roomObject.transform.position.x,
				                                            roomObject.transform.position.y - objectMin - maxLimitScale,
				                                            roomObject.transform.position.z);
			}

        }

	}

	/// <summary>
	/// Re-snaps the given object using the same per-wall position, yaw and brush mapping as
	/// FitToWall. Unlike FitToWall, it does not require the wall's MeshRenderer to be enabled and
	/// has no no-wall fallback. It reads only the wall array from GetWalls, not the cached room
	/// object.
	/// </summary>
	public void UndoFitToWall (GameObject undoObject)
	{
	
		GameObject brushObj = GameObject.Find("Brush_" + undoObject.name );
		// Enabled up front; if no wall intersects, the BoxCollider stays on.
		undoObject.GetComponent<BoxCollider>().enabled = true;
		Renderer undoObjectRenderer = undoObject.GetComponent<Renderer>();
		string targetWall = null;

		foreach ( GameObject wall in walls )
		{
			wallRenderer = wall.GetComponent<Renderer>();

			if(wallRenderer.bounds.Intersects(undoObjectRenderer.bounds))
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
					brushObj.transform.position = new Vector3( - undoObjectRenderer.bounds.center.x, 
					                                 undoObjectRenderer.bounds.center.y, 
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
					brushObj.transform.position = new Vector3( undoObjectRenderer.bounds.center.z, 
					                                          undoObjectRenderer.bounds.center.y, 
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
					brushObj.transform.position = new Vector3( undoObjectRenderer.bounds.center.x, 
					                                          undoObjectRenderer.bounds.center.y, 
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
					brushObj.transform.position = new Vector3( - undoObjectRenderer.bounds.center.z, 
					                                          undoObjectRenderer.bounds.center.y, 
					                                           0 );
					break;
				}
				brushObj.transform.parent = GameObject.Find( targetWall ).transform;
				// Leaves the BoxCollider enabled exactly when the object's MeshCollider is
				// enabled.
				undoObject.GetComponent<BoxCollider>().enabled = undoObject.GetComponent<MeshCollider>().enabled;

				break;
			}
		}
	
	}

	/// <summary>
	/// Looks up the brush by the "Brush_" + childName convention and the parent by its exact name.
	/// </summary>
	public void SetParent ( string childName, string parentName )
	{
		GameObject childObject = GameObject.Find("Brush_" + childName );
		GameObject parentObject = GameObject.Find( parentName );

		childObject.transform.parent = parentObject.transform;
	}
}
