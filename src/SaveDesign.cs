/*
 * Gathers the room layout into a DesignDatas: room sizes, ground height, wall materials, camera
 * pose, and each tracked object's transform, collider and materials. It writes this with
 * BinaryFormatter to persistentDataPath/id/id.save. GetId, GetDimensions, the wall-material
 * setters and GetObjectList fill the fields read when saving, so they must be called before
 * SaveRoom or AutoSaveRoom. While isCapture is false, SaveRoom also takes a screenshot from a
 * fixed front view before calling the Android upload; the Delay coroutine then restores the
 * buttons and can send the app back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveDesign : MonoBehaviour
{
	public GameObject UICanvas;
	public Text showMessage;
	public Button saveButton;
	public Button screenCapture;
    /// <summary>
    /// Set by TakeScreenCapture; while true, SaveRoom skips its camera move and screenshot and
    /// uploads at once.
    /// </summary>
    [HideInInspector]
    public bool isCapture;

	/// <summary>
	/// Camera pose stored before the front-view screenshot and restored once the screenshot is
	/// written.
	/// </summary>
	private Vector3 camPrePosition;
	private Vector3 camPreRotation;
	private float   camPreFieldView;
    [HideInInspector]
	public bool isSaved;
    [HideInInspector]
	public bool isExitAction ;

	/// <summary>
	/// Names both the save folder and the save file.
	/// </summary>
	private string id;

	/// <summary>
	/// Keys are GameObject names; each must resolve through GameObject.Find when saving.
	/// </summary>
	private Dictionary<string, ObjectProperties> oList = new Dictionary<string, ObjectProperties>();
	private List<WallDatas> wallsList = new List<WallDatas>();
	private List<ObjectDatas> objectsList = new List<ObjectDatas>();
	private List<string> materialsList = new List<string>();

	/// <summary>
	/// Scratch counter used only by GetWallMaterial.
	/// </summary>
	private int check;
	private MyVector3 userRoomDimension;
	private MyVector3 roomDimension;

	public void GetId( string Id )
	{
		id = Id;
	}

	public void GetDimensions(Vector3 userRoomD, Vector3 roomD)
	{
		userRoomDimension = new MyVector3( userRoomD.x, userRoomD.y, userRoomD.z );
		roomDimension = new MyVector3( roomD.x, roomD.y, roomD.z );
	}

	/// <summary>
	/// Replaces the entry for wName or appends one, keeping one entry per wall name; a replaced
	/// entry moves to the end. check is one more than the entries passed before a match. With three
	/// entries and a match at the second, check stays 2, which is not above 3, so nothing more is
	/// added. With no match, check reaches 4 and the new entry is appended. The break right after
	/// Remove keeps the enumerator from advancing over the changed list.
	/// </summary>
	public void GetWallMaterial(string wName, string Type, string Value)
	{
		WallDatas WallD = new WallDatas( wName, Type, Value );

		check = 1;
		foreach (WallDatas wallsDatas in wallsList )
		{
			if ( String.Compare( wallsDatas.wallName, wName ) == 0 )
			{
				wallsList.Remove(wallsDatas);
				wallsList.Add( WallD );
				break;
			}
			check ++;
		}
		if ( check > wallsList.Count  )
		{
			wallsList.Add( WallD );
		}
	}

	/// <summary>
	/// Adopts the caller's list itself, not a copy, so later GetWallMaterial calls change that same
	/// list, and ReturnWallDatas returns it.
	/// </summary>
	public void GetPreviousWallMaterial ( List<WallDatas> WallsList )
	{
		wallsList = WallsList;
	}

	public List<WallDatas> ReturnWallDatas ()
	{
		return wallsList;
	}

	public void GetObjectList(Dictionary<string, ObjectProperties> objectlist)
	{
		oList = objectlist;
	}
	
	/// <summary>
	/// Rebuilds objectsList on every call and reads the live scene, so it must run while the
	/// tracked objects exist.
	/// </summary>
	private DesignDatas CreateSaveDatas()
	{
		DesignDatas design = new DesignDatas();
		design.version = FindObjectOfType<LoadDesign>().version;
		design.userRoomDimension = userRoomDimension;
		design.roomDimension = roomDimension;
        design.groungElevation = GameObject.Find("Ground").transform.position.y;
		design.wallsList = wallsList;

		Transform cameraTransform = Camera.main.transform;
		design.cameraPosition = new MyVector3( cameraTransform.position.x,
		                                      cameraTransform.position.y,
		                                      cameraTransform.position.z );
		design.cameraRotation = new MyVector3( cameraTransform.eulerAngles.x,
		                                      cameraTransform.eulerAngles.y,
		                                      cameraTransform.eulerAngles.z );
		design.cameraZoom = Camera.main.fieldOfView;

		objectsList = new List<ObjectDatas>();
        foreach ( string key in oList.Keys)
        {
			// GameObject.Find returns only active objects, so every key must name an active object
			// at save time.
			GameObject roomObject = GameObject.Find( key );
			MyVector3 Position = new MyVector3( roomObject.transform.position.x,
			                                   roomObject.transform.position.y,
			                                   roomObject.transform.position.z );
			MyVector3 Rotation = new MyVector3( roomObject.transform.eulerAngles.x,
			                                   roomObject.transform.eulerAngles.y,
			                                   roomObject.transform.eulerAngles.z );
			MyVector3 Scale = new MyVector3( roomObject.transform.localScale.x,
			                                roomObject.transform.localScale.y,
			                                roomObject.transform.localScale.z );

			// Every tracked object is expected to carry a BoxCollider.
			BoxCollider colliderType = roomObject.GetComponent<BoxCollider>();
			MyVector3 colliderSize = new MyVector3( colliderType.size.x,
			                                       colliderType.size.y,
			                                       colliderType.size.z );
			MyVector3 colliderCenter = new MyVector3( colliderType.center.x,
			                                         colliderType.center.y,
			                                         colliderType.center.z );

			// A fresh list per object, so no two objects are given the same list instance.
			materialsList = new List<string>();
			Transform children = roomObject.transform;
			// Objects with children record one material name per child, in child order; childless
			// objects record their own.
			if( children.childCount > 0 )
			{
				foreach ( Transform child in children )
				{
					materialsList.Add( child.gameObject.GetComponent<MeshRenderer>().material.name );
				}
			}
			else
			{
				materialsList.Add( roomObject.GetComponent<MeshRenderer>().material.name );
			}

            string parentName = null;
            // Only wall-fitted objects record the brush's current parent name, which is the wall
            // target FitToWall chose; others store null.
            if( oList[key].autoFitWithWall )
            {
                GameObject brushObject = GameObject.Find("Brush_" + key );
                parentName = brushObject.transform.parent.name;
            }

            ObjectDatas objects = new ObjectDatas( key,
                                                  oList[key].objectType,
                                                  oList[key].canChangeElevation,
                                                  oList[key].autoFitWithWall,
                                                  parentName,
                                                  materialsList,
                                                  colliderSize,
                                                  colliderCenter,
                                                  Position, 
                                                  Rotation,
                                                  Scale );

            objectsList.Add( objects );
        }

		design.objectsList = objectsList;

		return design;
	}

    public void SaveRoom () 
	{
        FindObjectOfType<UserGuide>().CloseSave();
        FindObjectOfType<UICanvasController>().OpenCloseIcons("close");

		DesignDatas design = CreateSaveDatas();

        string destination = Application.persistentDataPath + "/" + id;
        if ( !Directory.Exists( destination ) )
        {
            Directory.CreateDirectory( destination );
        }
        string file = destination + "/" + id + ".save" ;
		// File.Create overwrites any earlier save for the same id.
		BinaryFormatter bf = new BinaryFormatter();
		FileStream fileSave = File.Create( file );
		bf.Serialize( fileSave, design );
		fileSave.Close();

		// Stays disabled until Delay re-enables it.
		saveButton.interactable = false;

        if( !isCapture )
        {

            camPrePosition = Camera.main.transform.position;
            camPreRotation = Camera.main.transform.eulerAngles;
            camPreFieldView = Camera.main.fieldOfView;

            // Fixed front view with zero rotation, pulled back along -z by the room's x size; a
            // room 6 wide puts the camera at (0, 0, -6).
            Camera.main.transform.position = new Vector3( 0, 0, - roomDimension.x );
            Camera.main.transform.eulerAngles = new Vector3( 0, 0, 0 );

			// Clamping the constant 55 to 20–70 yields 55.
			Camera.main.fieldOfView = Mathf.Clamp( 55, 20, 70 );

			showMessage.text = "Design is saved with screen capture";

            // Capture runs synchronously up to its first yield, so it hides the canvas and
            // requests the screenshot between these two CloseSubMenu calls.
            FindObjectOfType<UserGuide>().CloseSubMenu(false);
            StartCoroutine(Capture());
            FindObjectOfType<UserGuide>().CloseSubMenu(true);
        }
        else
        {
            showMessage.text = "Design saved";
            UploadServer();
            StartCoroutine(Delay(0.5f));
        }

		isSaved = true;

	}

    /// <summary>
    /// Writes the same file as SaveRoom without touching the UI, the camera or the upload.
    /// </summary>
    public void AutoSaveRoom()
    {
        DesignDatas design = CreateSaveDatas();

        string destination = Application.persistentDataPath + "/" + id;
        if ( !Directory.Exists( destination ) )
        {
            Directory.CreateDirectory( destination );
        }
        string file = destination + "/" + id + ".save" ;
        BinaryFormatter bf = new BinaryFormatter();
        FileStream fileSave = File.Create( file );
        bf.Serialize( fileSave, design );
        fileSave.Close();
    }

	/// <summary>
	/// Captures a screenshot without saving or uploading; isCapture then makes later SaveRoom calls
	/// skip their own capture.
	/// </summary>
	public void TakeScreenCapture () 
	{
        FindObjectOfType<UserGuide>().CloseScreenshot();
        FindObjectOfType<UICanvasController>().OpenCloseIcons("close");

		showMessage.text = "Screen captured";
		isCapture = true;
		screenCapture.interactable = false;
		StartCoroutine( Capture() );
		
	}

	/// <summary>
	/// Closes menus, selection and highlights, then hides the canvas so only the scene is captured.
	/// </summary>
	private IEnumerator Capture()
    {
        FindObjectOfType<UICanvasController>().DeactiveObjectList();
        FindObjectOfType<UICanvasController>().DeactiveFloorDesignList();
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        FindObjectOfType<UICanvasController>().Cancel();
        FindObjectOfType<DownloadAssetObject>().No();
        FindObjectOfType<EditWall>().objectControllerEnable( false );
        FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails( true, null, Vector3.zero, null );
        
        Transform children = GameObject.Find( "RoomObjects" ).transform;
		if( children.childCount > 0 )
		{
			foreach ( Transform child in children )
			{
				child.gameObject.GetComponent<ObjectController>().HighlighterEnable( false );
			}
		}

        if( !isCapture )
        {
            FindObjectOfType<CameraController>().ThreeDView();
        }

		UICanvas.SetActive( false );
		string path = id + "/originalScreenShot.jpg";
		// The screenshot is written later in the frame; the two-second wait gives it time to exist
		// before it is read back from persistentDataPath.
		ScreenCapture.CaptureScreenshot(path);

        yield return new WaitForSeconds(2);
		Texture2D tex = FindObjectOfType<LoadTexture>().ReadWallTexture( Application.persistentDataPath + "/" + path );

        yield return new WaitForSeconds(1);
        // Writes a second copy as screenShot.jpg through LoadTexture, passing 40.
        FindObjectOfType<LoadTexture>().WriteTexture( tex, Application.persistentDataPath + "/" + id + "/screenShot.jpg", 40 );

		UICanvas.SetActive( true );

        // Only the SaveRoom route moved the camera, so only that route restores it and uploads;
        // the restored field of view is clamped to 20–70.
        if( !isCapture )
        {
            Camera.main.transform.position = camPrePosition; 
            Camera.main.transform.eulerAngles = camPreRotation;
			Camera.main.fieldOfView = Mathf.Clamp( camPreFieldView, 20, 70 );
            UploadServer();
        }
        StartCoroutine(Delay( 0.5f ));
	}

    /// <summary>
    /// Calls the Java method "uploadToServer" on the current Android activity via
    /// UnityPlayer.currentActivity, so it needs an Android player.
    /// </summary>
    public void UploadServer()
    {
        AndroidJavaClass unityClass= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("uploadToServer" );
    }

	/// <summary>
	/// With 0.5 s the message appears after 0.5 s and the buttons return 1 s later, 1.5 s after the
	/// call. Object controls are re-enabled only when no design preview is open.
	/// </summary>
	private IEnumerator Delay( float delay )
	{

		yield return new WaitForSeconds(delay * 1f );
		showMessage.enabled = true;
		yield return new WaitForSeconds(delay * 2f );
        if( !FindObjectOfType<UICanvasController>().isPreiewDesign )
        {
		    FindObjectOfType<EditWall>().objectControllerEnable( true );
        }
		saveButton.interactable = true;
		screenCapture.interactable = true;
		showMessage.enabled = false;

        if( isExitAction )
        {
            AndroidJavaClass unityClass= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("goBack" );
        }

	}

}
