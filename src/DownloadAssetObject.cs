/*
 * Downloads furniture models as asset bundles into persistent storage, spawns an instance when a
 * catalogue item is dragged into the room, and places, duplicates, removes or restores those
 * instances. The objectList dictionary, keyed by each instance's generated name, is the shared
 * record of placed objects. Every change to it is pushed to SaveDesign through GetObjectList and
 * marks the design as unsaved. A drag runs in order: the BeginDrag coroutine, then repeated Drag
 * calls, then EndDrag. Because BeginDrag loads the bundle asynchronously, Update watches meanwhile
 * for the finger lifting and sets delete. Wall-mounted types also get a "Brush_" object from
 * CuttingMesh that cuts their shape out of the wall they are fitted to.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using cakeslice;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;

public class DownloadAssetObject : MonoBehaviour
{
    /// <summary>
    /// Parent of the catalogue items; each child must carry an ObjectsDrag component, since
    /// DisableDragScript and EnableDragScript read it from every child.
    /// </summary>
    public GameObject gridObjects;
    /// <summary>
    /// Parent of every placed instance; each child's name is its key in objectList, and
    /// ResetPosition and Yes walk these children.
    /// </summary>
    public GameObject roomObjects;
    /// <summary>
    /// Instance being dragged; it stays null until BeginDrag finishes loading the bundle, and is
    /// destroyed if placement fails.
    /// </summary>
    GameObject newFurniture;
    /// <summary>
    /// The clear-room icon's Button is made interactable when objects exist and non-interactable
    /// when objectList becomes empty.
    /// </summary>
    public GameObject clearRoomObjectConform, clearRoomObjectIcon, downloadConformation;
    public GameObject retryDownload;
    /// <summary>
    /// Overlays switched on by ShowProgress for the length of a download to block input.
    /// </summary>
    public GameObject downloadProgress, stopUIInteraction, stopObjectsListUIInteraction, stopFloorDesignsListUIInteraction;
    /// <summary>
    /// Its Image's fillAmount is the download progress bar, from 0 to 1.
    /// </summary>
    public RectTransform rectComponent;
    Image imageComp;
    public Text text;
    /// <summary>
    /// Catalogue items waiting on the download or retry dialog; an item's name is both the bundle
    /// file name on disk and the suffix of the download URL.
    /// </summary>
    GameObject downloadModel, retryModel;
    string designerId;
    /// <summary>
    /// Record of placed objects keyed by generated name; it is the source for SendObjectList, undo
    /// snapshots and SaveDesign.
    /// </summary>
    private Dictionary<string, ObjectProperties> objectList = new Dictionary<string, ObjectProperties>();
    /// <summary>
    /// objectName holds the key most recently generated; objectType holds the catalogue name, which
    /// is used as the bundle file name and as the asset name inside the bundle.
    /// </summary>
    private string objectName;
    private string objectType;
    /// <summary>
    /// Placement treats z as room height, with the floor at y = -z/2. FindSuitableWall compares x
    /// positions with y/2 and z positions with x/2.
    /// </summary>
    Vector3 roomDimension;
    SaveDesign saveDesign;
    ObjectControllerFunctions objectControllerFunctions;
    ObjectsAutoFit objectsAutoFit;
    CuttingMesh cuttingMesh;
    /// <summary>
    /// beginDragSuccess lets Drag move the object only after BeginDrag has finished. delete is set
    /// by Update when the finger lifts while the load is still running.
    /// </summary>
    bool beginDragSuccess, delete;
    /// <summary>
    /// Type names whose objects keep the height they are dragged at, instead of being dropped to
    /// the floor.
    /// </summary>
    [HideInInspector]
    public List<string> canChangeElevationList = new List<string>();
    /// <summary>
    /// Type names that are snapped to a wall and given a cutting brush.
    /// </summary>
    [HideInInspector]
    public List<string> autoFitWithWall = new List<string>();
    /// <summary>
    /// Only used for a tilted orthographic camera in Drag, where these types are held closer to the
    /// camera than other elevation types.
    /// </summary>
    [HideInInspector]
    public List<string> topToBottom = new List<string>();
    /// <summary>
    /// Only passed on as the fourth argument of ObjectProperties.
    /// </summary>
    [HideInInspector]
    public List<string> gravityObjects = new List<string>();
    /// <summary>
    /// Type names whose bundles are read from the 3DModels/BasicModels subfolder instead of
    /// 3DModels; loaded from disk in Start.
    /// </summary>
    [HideInInspector]
    public List<string> basicObjects = new List<string>();
    /// <summary>
    /// Multiplier applied to a freshly spawned model; for example, a prefab at scale 1 becomes 26
    /// on every axis (wall objects get it on y and z only).
    /// </summary>
    int scaleFactor = 26;
    public Text showMessage;

    void Start()
    {
        // Scene components are looked up once here and reused by later placement, fitting and
        // saving calls.
        saveDesign = FindObjectOfType<SaveDesign>();
        objectControllerFunctions = FindObjectOfType<ObjectControllerFunctions>();
        objectsAutoFit = FindObjectOfType<ObjectsAutoFit>();
        cuttingMesh = FindObjectOfType<CuttingMesh>();

        //downloading progress
        imageComp = rectComponent.GetComponent<Image>();
        // Empties the progress bar so it does not show a stale value before the first download.
        imageComp.fillAmount = 0;

        string path = Application.persistentDataPath + "/ListsData/BasicModels.txt";

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream stream = File.Open(path, FileMode.Open);
            // Replaces the empty default list. If the file is absent the list stays empty, and
            // every type resolves to the main 3DModels folder.
            basicObjects = (List<string>)formatter.Deserialize(stream);
            stream.Close();
        }
    }

    //getting user Id
    public void GetId(string Id)
    {
        // Designer id appended to the addModel request sent after each successful download.
        designerId = Id;
    }

    //getting room dimensions
    public void GetDimensions(Vector3 RoomDimension)
    {
        // Stored for placement heights in BeginDrag, Drag and EndDrag and for the wall bands in
        // FindSuitableWall.
        roomDimension = RoomDimension;
    }

    //generating unique key for each object
    private string GenerateKey()
    {
        // Combines a random number from 0 to 99 with the current date and time text. On a
        // collision the method calls itself, drawing a new random number.
        string key = "Object_" + Random.Range(0, 100) + "_" + DateTime.Now;

        if (objectList.ContainsKey(key))
        {
            return GenerateKey();
        }
        else
        {
            return key;
        }
    }

    //checking if finger is over UI or not
    bool IsPointerOverRoom()
    {
        // Reads the first touch, so it needs at least one active touch when called.
        Vector2 touchPosition = Input.GetTouch(0).position;
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(touchPosition.x, touchPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);

        // True only when the topmost hit from every raycaster on the EventSystem exists and is not
        // on layer 5, Unity's built-in UI layer. No hits at all gives false, so the room itself
        // must be hittable by a raycaster for a drop to succeed.
        return results.Count > 0 && results[0].gameObject.layer != 5 ? true : false;
    }

    //to disable the drag script in objects
    public void DisableDragScript(string objName)
    {
        Transform childrens = gridObjects.transform;
        foreach (Transform child in childrens)
        {
            // Every grid item except the named one loses dragging, so only one catalogue item can
            // be dragged at a time.
            if (child.gameObject.name != objName)
            {
                child.gameObject.GetComponent<ObjectsDrag>().enabled = false;
            }
        }
    }

    //to enable the drag script in objects
    public void EnableDragScript()
    {
        Transform childrens = gridObjects.transform;
        foreach (Transform child in childrens)
        { 
            // Turns dragging back on for all grid items, including the one left enabled by
            // DisableDragScript.
            child.gameObject.GetComponent<ObjectsDrag>().enabled = true;
        }
    }

    public void EnableConformMessage(GameObject model)
    {
        // Clears any object selection (null object, zero position) and hides the highlighter
        // before the confirmation dialog takes over the screen.
        FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails(true, null, Vector3.zero, null);
        FindObjectOfType<UICanvasController>().HighlighterDisable();
        stopUIInteraction.SetActive(true);
        downloadConformation.SetActive(true);
        // Remembered until DownloadYes or DownloadNo answers the dialog.
        downloadModel = model;
    }
    public void DownloadYes()
    {
        // The item's name is the bundle name on the server and also the local file name chosen in
        // UnlockAsset.
        string modelUrl = "http://models.example/3DModelsAndroid/" + downloadModel.name;
        downloadConformation.SetActive(false);
        // The coroutine receives the reference as an argument, so clearing the field on the next
        // line does not affect the download.
        StartCoroutine(UnlockAsset(modelUrl, downloadModel));
        downloadModel = null;
    }

    public void DownloadNo()
    {
        downloadConformation.SetActive(false);
        // Cancelling must also remove the input blocker raised in EnableConformMessage.
        stopUIInteraction.SetActive(false);
        downloadModel = null;
    }


    public void RetryDownloadYes()
    {
        // Same request as DownloadYes, for an item whose earlier download got an HTTP error.
        string url = "http://models.example/3DModelsAndroid/" + retryModel.name;
        retryDownload.SetActive(false);
        StartCoroutine(UnlockAsset(url, retryModel));
        retryModel = null;
    }
    public void RetryDownloadNo()
    {
        retryDownload.SetActive(false);
        // Cancelling removes the input blocker that stayed up after the failed download.
        stopUIInteraction.SetActive(false);
        retryModel = null;
    }

    //download the object
    public IEnumerator UnlockAsset(string url, GameObject model)
    {
        // Downloads a catalogue bundle to 3DModels/<item name>, which is where BeginDrag looks for
        // it, while ShowProgress animates the bar.
        UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);

        //setting the path
        string path = Path.Combine(Application.persistentDataPath, "3DModels");
        path = Path.Combine(path, model.name);
        // DownloadHandlerFile streams the body straight to disk, so a failed request can leave a
        // partial file behind.
        uwr.downloadHandler = new DownloadHandlerFile(path);

        //showing the downloading progress of the object
        StartCoroutine(ShowProgress(uwr));

        // ShowProgress polls this same request each frame until it is done, then lowers the
        // blockers.
        yield return uwr.SendWebRequest();

        // A network error deletes the partial file so BeginDrag's File.Exists check will not treat
        // it as a model, then shows a message for 3 seconds.
        if (uwr.isNetworkError)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
                showMessage.text = "Check your internet connection!";
                showMessage.enabled = true;
                yield return new WaitForSeconds(3f);
                showMessage.enabled = false;
            }
        else if (uwr.isHttpError)
        {
                // An HTTP error also deletes the partial file, then offers the retry dialog with
                // this item remembered in retryModel.
                if (File.Exists(path))
            {
                File.Delete(path);
            }

            retryModel = model;
            retryDownload.SetActive(true);
        }
        else
        {
            // On success the item's first child is hidden, marking it as available.
            model.transform.GetChild(0).gameObject.SetActive(false);

            // Items under GridFloorDesigns get their Button switched on once downloaded.
            if (model.transform.parent.name == "GridFloorDesigns")
            {
                model.GetComponent<Button>().enabled = true;
            }
            // Reports the downloaded model against designerId with a GET request. The response is
            // not inspected and does not change what happens next.
            string getUrl = "http://models.example/api/v1/3d/service/designer/addModel/" + designerId + "?modelName=" + model.name;
            UnityWebRequest getUWR = new UnityWebRequest(getUrl, UnityWebRequest.kHttpVerbGET);
            yield return getUWR.SendWebRequest();
            getUWR.Dispose();
            stopUIInteraction.SetActive(false);
        }
        // Releases assets left unreferenced after the transfer, on every outcome.
        Resources.UnloadUnusedAssets();
    }
    //this coroutine is used to show download progress
    private IEnumerator ShowProgress(UnityWebRequest uWebRequest)
    {
        // Blocks the main UI and both list panels until the request is done.
        downloadProgress.SetActive(true);
        stopUIInteraction.SetActive(true);
        stopObjectsListUIInteraction.SetActive(true);
        stopFloorDesignsListUIInteraction.SetActive(true);

        while (!uWebRequest.isDone)
        {
            // downloadProgress is negative until a size is known. The percentage text is only
            // updated for non-negative values, so it keeps its last text until then. For example,
            // 0.374 shows as 37%.
            imageComp.fillAmount = uWebRequest.downloadProgress;
            //when there is not progress download progress will be<0
            if (uWebRequest.downloadProgress >= 0)
            {
                text.text = Mathf.RoundToInt(uWebRequest.downloadProgress * 100) + "%";
            }
            yield return null;
        }
        // The bar is forced to full when the request ends, whether it succeeded or failed.
        imageComp.fillAmount = 1f;
        text.text = "100%";

        downloadProgress.SetActive(false);
        stopUIInteraction.SetActive(false);
        stopObjectsListUIInteraction.SetActive(false);
        stopFloorDesignsListUIInteraction.SetActive(false);
    }

    //download basic objects in the background
    public IEnumerator DownloadAsset(string url, string name)
    {
        // Background download with no UI, used by LoadRoomObject to keep a local copy of a bundle
        // it had to fetch from the server.
        UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);

        //setting the path
        string path = Path.Combine(Application.persistentDataPath, "3DModels");
        string modelsFolder = path;
        path = Path.Combine(path, name);
        // Stops before any request if the name resolves outside the 3DModels folder, for example a
        // name containing "../".
        if (!IsInsideFolder(modelsFolder, path))
        {
            yield break;
        }
        uwr.downloadHandler = new DownloadHandlerFile(path);

        yield return uwr.SendWebRequest();
        // Either kind of failure just deletes the partial file, with no message.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        else
        {
            string getUrl = "http://models.example/api/v1/3d/service/designer/addModel/" + designerId + "?modelName=" + name;
            UnityWebRequest getUWR = new UnityWebRequest(getUrl, UnityWebRequest.kHttpVerbGET);
            yield return getUWR.SendWebRequest();
            getUWR.Dispose();
        }
        uwr.Dispose();
    }

    /// <summary>
    /// True only while BeginDrag is waiting for the bundle, so Update watches for the finger
    /// lifting during the load.
    /// </summary>
    bool checkTouch;
    private void Update()
    {
        //when the user is not providing any touch point we will check does the new object get the target wall
        if (checkTouch && Input.touchCount == 0)
        {
            // If the touch ends before an instance exists, or a wall type has no brush yet, the
            // drag is marked for deletion.
            if (newFurniture == null)
            {
                delete = true;
            }
            else if (autoFitWithWall.Contains(objectType) && GameObject.Find("Brush_" + newFurniture.name) == null)
            {
                delete = true;
            }
        }
    }

    //initailly object will be instatiated and then loaded from asset bundle (Coroutine)
    public IEnumerator BeginDrag(GameObject roomObject)
    {
        //stop camera controll while draging
        FindObjectOfType<CameraController>().enabled = false;
        // Update may set delete from this point until checkTouch is cleared after loading.
        checkTouch = true;
        objectType = roomObject.name;
        newFurniture = null;
        string modelPath = Application.persistentDataPath + "/3DModels";
        // Basic types are read from the BasicModels subfolder.
        if (basicObjects.Contains(objectType))
        {
            modelPath += "/BasicModels";
        }
        // If no local file exists, nothing is instantiated and no download starts here, so
        // newFurniture stays null and the tail of the method cleans up.
        if (File.Exists(Path.Combine(modelPath, objectType)))
        {

            //unity's new command for asset bundle
            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(Path.Combine(modelPath, objectType));
            // Loading is asynchronous, so the finger may lift during these yields; Update records
            // that in delete.
            yield return bundleLoadRequest;

            var myLoadedAssetBundle = bundleLoadRequest.assetBundle;
            if (myLoadedAssetBundle != null)
            {
                var assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(objectType);
                yield return assetLoadRequest;

                var prefab = assetLoadRequest.asset as GameObject;
                yield return prefab;

                if (prefab != null)
                {
                    // The prefab is moved far out of view before cloning, so the clone appears
                    // there until it is positioned under the finger.
                    prefab.transform.position = new Vector3(1000, -500, 1000);
                    newFurniture = Instantiate(prefab);
                    yield return newFurniture;

                    // The loaded prefab asset is destroyed once copied (allowDestroyingAssets is
                    // true). The clone stays in the scene.
                    DestroyImmediate(prefab, true);
                }
                else
                {
                    showMessage.text = "Unable to load the object from asset bundle!";
                    showMessage.enabled = true;
                    yield return new WaitForSeconds(3f);
                    showMessage.enabled = false;
                }

                // Unload(false) frees the bundle but keeps the objects already loaded from it, so
                // the clone keeps its meshes and materials.
                myLoadedAssetBundle.Unload(false);//new way to unload assetbundle
            }
            else
            {
                showMessage.text = "Null asset bundle!";
                showMessage.enabled = true;
                yield return new WaitForSeconds(3f);
                showMessage.enabled = false;
            }
        }

        // Set-up continues only if a finger is still on the screen.
        if (newFurniture != null && Input.touchCount > 0)
        {
            //setting gameobject scale and colliders
            newFurniture.transform.localScale = new Vector3(1f, 1f, 1f);
            newFurniture.AddComponent<BoxCollider>();
            // Both colliders are added. The box size drives wall scaling, and for ordinary objects
            // the box is disabled, leaving the mesh collider.
            newFurniture.AddComponent<MeshCollider>();

            //unique key to the object
            objectName = GenerateKey();
            newFurniture.name = objectName;

            // Clears any current selection before the new object is shown.
            objectControllerFunctions.GetObjectDetails(true, null, Vector3.zero, null);

            Vector3 v = Input.GetTouch(0).position;
            if (Camera.main.orthographic)
            {
                // In an orthographic view the z given to ScreenToWorldPoint is the distance from
                // the camera. For example, with room height 10, elevation types sit 5 units away
                // and others 10.
                if (canChangeElevationList.Contains(objectType))
                {
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, roomDimension.z / 2f));
                }
                else
                {
                    newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, roomDimension.z));
                }
            }
            else
            {
                // Perspective view: the touch is projected 100 units from the camera. The
                // projected x and y become the object's x and z, and the projected z is dropped.
                Vector2 touchPosition = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, 100f));
                if (canChangeElevationList.Contains(objectType))
                {
                    // Elevation types start at height 0; others start on the floor at
                    // -roomDimension.z/2, for example -5 for a room of height 10.
                    newFurniture.transform.position = new Vector3(touchPosition.x, 0, touchPosition.y);
                }
                else
                {
                    newFurniture.transform.position = new Vector3(touchPosition.x, - roomDimension.z / 2f, touchPosition.y);
                }
            }

            //preparing the wall fit if new object is auto fit with wall
            if (autoFitWithWall.Contains(objectType))
            {
                // x is rescaled so the box width becomes 3 units. For example, a collider 0.5 wide
                // gives x scale 6, and 0.5 × 6 = 3. y and z are multiplied by scaleFactor.
                newFurniture.transform.localScale = new Vector3(newFurniture.transform.localScale.x * 3f / newFurniture.GetComponent<BoxCollider>().size.x, newFurniture.transform.localScale.y * scaleFactor, newFurniture.transform.localScale.z * scaleFactor);
                // Walls are gathered before the brush is created and the target walls are found;
                // the same order is used in DuplicateObject.
                objectsAutoFit.GetWalls(newFurniture);
                cuttingMesh.CreateBrush(newFurniture);
                cuttingMesh.GetTragetWalls();               
            }
            else
            {
                newFurniture.transform.localScale *= scaleFactor;
                // Ordinary objects are scaled by 26 and flipped 180 degrees about z.
                newFurniture.transform.rotation = Quaternion.Euler(newFurniture.transform.eulerAngles.x, newFurniture.transform.eulerAngles.y, 180);
                newFurniture.GetComponent<BoxCollider>().enabled = false;
            }

            //adding outline to the objec
            AddHighlighter(newFurniture);
        }
        // Lets Drag start moving the object and stops Update from watching for the finger lifting.
        beginDragSuccess = true;
        checkTouch = false;

        // If the finger lifted during the load or has already gone, the new instance and any brush
        // are destroyed and delete is reset for the next drag.
        if (delete || Input.touchCount == 0)
        {
            if (autoFitWithWall.Contains(objectType) && newFurniture != null && GameObject.Find("Brush_" + newFurniture.name) != null)
            {
                Destroy(GameObject.Find("Brush_" + newFurniture.name));
            }
            Destroy(newFurniture);
            Resources.UnloadUnusedAssets();
            delete = false;
        }
        // Every placed object is deselected and unhighlighted while a new one is being dragged.
        Transform children = roomObjects.transform;
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<ObjectController>().thisObject = false;
                child.gameObject.GetComponent<ObjectController>().HighlighterEnable(false);
            }
        }
    }

    //this method drags the object continuously
    public void Drag()
    {
        // Does nothing until BeginDrag has finished with an instance.
        if (newFurniture != null && beginDragSuccess)
        {
            Vector2 v = Input.GetTouch(0).position;
            if (Camera.main.orthographic)
            {
                if (canChangeElevationList.Contains(objectType))
                {
                    // With a tilted orthographic camera the depth comes from the camera's height.
                    // For example, with camera y 20 and room height 12, topToBottom types are 18
                    // units away, other elevation types 23, and non-elevation types 26.
                    if (Camera.main.transform.eulerAngles.x == 0)
                    {
                        newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, Mathf.Abs(Camera.main.transform.position.z)));
                    }
                    else if (topToBottom.Contains(objectType))
                    {
                        newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, Mathf.Abs(Camera.main.transform.position.y) - roomDimension.z / 6f));

                    }
                    else
                    {
                        newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, Mathf.Abs(Camera.main.transform.position.y) + roomDimension.z / 4f));

                    }
                }
                else
                {
                    // A camera with x rotation exactly 0 is a front view, where the depth is the
                    // camera's distance along z.
                    if (Camera.main.transform.eulerAngles.x == 0)
                    {
                        newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, Mathf.Abs(Camera.main.transform.position.z)));
                    }
                    else
                    {
                        newFurniture.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, Mathf.Abs(Camera.main.transform.position.y) + roomDimension.z / 2f));
                    }
                }
            }
            else
            {
                // Perspective view uses the same projection and heights as in BeginDrag.
                Vector2 touchPosition = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, 100f));
                if (canChangeElevationList.Contains(objectType))
                {
                    newFurniture.transform.position = new Vector3(touchPosition.x, 0, touchPosition.y);
                }
                else
                {
                    newFurniture.transform.position = new Vector3(touchPosition.x, -roomDimension.z / 2f, touchPosition.y);
                }
            }
            if (autoFitWithWall.Contains(objectType))
            {
                // Wall objects are re-fitted to the wall every frame while dragged.
                objectsAutoFit.FitToWall();
            }
        }
    }

    //method is perfomed when the user leaves the touch point (placing and auto fitting the object)
    public void EndDrag()
    {
        if (newFurniture != null)
        {
            bool success = true;
            // A wall object only succeeds if its brush exists and, after FindSuitableWall snaps
            // it, the brush's parent is tagged "TragetWall".
            if (autoFitWithWall.Contains(objectType))
            {
                GameObject cutObject = GameObject.Find("Brush_" + newFurniture.name);
                if (cutObject != null)
                {
                    FindSuitableWall(newFurniture); //checking the bounds of the room if it is out of target wall
                    if (GameObject.Find("Brush_" + newFurniture.name).transform.parent.tag != "TragetWall")
                    {
                        success = false;
                    }
                }
                else
                {
                    success = false;
                }
            }

            //checking finger of the user is over the room or not
            if (IsPointerOverRoom() && success)
            {
                // Placement also needs the finger to be over a non-UI hit. Elevation types keep
                // their dragged height.
                if (canChangeElevationList.Contains(objectType))
                {
                    newFurniture.transform.position = new Vector3(newFurniture.transform.position.x, newFurniture.transform.position.y, newFurniture.transform.position.z);
                }
                else
                {
                    if (autoFitWithWall.Contains(objectType))
                    {
                        // Wall objects sit 0.2 below the floor and others exactly on it; for
                        // example, with room height 10 they sit at -5.2 and -5.
                        newFurniture.transform.position = new Vector3(newFurniture.transform.position.x, -roomDimension.z / 2f - 0.2f, newFurniture.transform.position.z);
                    }
                    else
                    {
                        newFurniture.transform.position = new Vector3(newFurniture.transform.position.x, -roomDimension.z / 2f, newFurniture.transform.position.z);
                    }
                }

                //setting transform and rotation to the object with properties
                ObjectProperties objectValues = new ObjectProperties(objectType, canChangeElevationList.Contains(objectType), autoFitWithWall.Contains(objectType), gravityObjects.Contains(objectType));
                // Dictionary.Add throws on a duplicate key, which GenerateKey avoids by checking
                // objectList. The updated record goes straight to SaveDesign.
                objectList.Add(objectName, objectValues);
                saveDesign.GetObjectList(objectList);
                // The instance moves under roomObjects and gets an ObjectController holding its
                // properties, highlighted and selected.
                newFurniture.transform.parent = roomObjects.transform;
                newFurniture.AddComponent<ObjectController>();
                newFurniture.GetComponent<ObjectController>().GetObjectProperties(objectValues);
                newFurniture.GetComponent<ObjectController>().HighlighterEnable(true);
                newFurniture.GetComponent<ObjectController>().thisObject = true;

                objectControllerFunctions.GetObjectDetails(true, newFurniture, newFurniture.transform.position, objectValues);
                if (autoFitWithWall.Contains(objectType))
                {
                    // The final fit comes before CutCube, so the hole is cut where the object ends
                    // up.
                    objectsAutoFit.FitToWall();
                    cuttingMesh.CutCube();
                }

                // The undo entry is the name and the bool text, for example "Object_7_...,True".
                string value = newFurniture.name + "," + objectValues.autoFitWithWall.ToString();

                FindObjectOfType<UndoActions>().SetUndoStack("InsertObject", value);

                FindObjectOfType<UserGuide>().ObjectController(true);

                clearRoomObjectIcon.GetComponent<Button>().interactable = true;
                saveDesign.isCapture = false;
                saveDesign.isSaved = false;
            }
            else
            {
                // If delete is not set, the failed placement's instance and brush are destroyed.
                // Destroy takes effect at the end of the frame, so the walls are re-cut by Delay
                // after 0.03 seconds, once the brush is gone.
                if (!delete)
                {
                    if (autoFitWithWall.Contains(objectType))
                    {
                        Destroy(GameObject.Find("Brush_" + newFurniture.name));
                    }
                    Destroy(newFurniture);
                    StartCoroutine(Delay(0.03f));
                }
            }
            Resources.UnloadUnusedAssets();
        }

        // Runs even with no instance, so Drag stops and camera control always returns.
        beginDragSuccess = false;
        //start camera controll
        FindObjectOfType<CameraController>().enabled = true;
    }

    //this method provides the objects list
    public Dictionary<string, ObjectProperties> SendObjectList()
    {
        // Returns the same dictionary instance, not a copy, so callers see and affect the live
        // record.
        return objectList;
    }

    //this method is to find suitable target wall
    private void FindSuitableWall(GameObject autoFitObject)
    {
        // Yaw is compared exactly to 0 or 180. Within the band from halfY-8 to halfY+12, x snaps
        // to (y+4)/2. For example, with roomDimension.y 20 the band is 2 to 22 and x becomes 12;
        // the band -22 to -2 gives -12.
        if (autoFitObject.transform.eulerAngles.y == 0 || autoFitObject.transform.eulerAngles.y == 180) //North & Sounth
        {
            if ((roomDimension.y / 2f) - 8f < autoFitObject.transform.position.x && (roomDimension.y / 2f) + 12f > autoFitObject.transform.position.x)
            {
                autoFitObject.transform.position = new Vector3((roomDimension.y + 4f) / 2f, autoFitObject.transform.position.y, autoFitObject.transform.position.z);
            }
            if (-(roomDimension.y / 2f) + 8f > autoFitObject.transform.position.x && -(roomDimension.y / 2f) - 12f < autoFitObject.transform.position.x)
            {
                autoFitObject.transform.position = new Vector3(-((roomDimension.y + 4f) / 2f), autoFitObject.transform.position.y, autoFitObject.transform.position.z);
            }
        }
        // The same snapping on z using roomDimension.x for yaw 90 or 270. The object is then
        // fitted to the wall.
        if (autoFitObject.transform.eulerAngles.y == 90 || autoFitObject.transform.eulerAngles.y == 270) //East & West
        {
            if ((roomDimension.x / 2f) - 8f < autoFitObject.transform.position.z && (roomDimension.x / 2f) + 12f > autoFitObject.transform.position.z)
            {
                autoFitObject.transform.position = new Vector3(autoFitObject.transform.position.x, autoFitObject.transform.position.y, (roomDimension.x + 4f) / 2f);
            }
            if (-(roomDimension.x / 2f) + 8f > autoFitObject.transform.position.z && -(roomDimension.x / 2f) - 12f < autoFitObject.transform.position.z)
            {
                autoFitObject.transform.position = new Vector3(autoFitObject.transform.position.x, autoFitObject.transform.position.y, -((roomDimension.x + 4f) / 2f));
            }
        }
        objectsAutoFit.FitToWall();
    }

    //reseting the transform position of the room object
    public void ResetPosition()
    {
        Transform children = roomObjects.transform;
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                // Every child of roomObjects must have an objectList entry, or the lookup throws.
                // Non-elevation objects are reset to 0.2 below the floor.
                if (!objectList[child.gameObject.name].canChangeElevation)
                {
                    child.gameObject.transform.position = new Vector3(child.gameObject.transform.position.x, -roomDimension.z / 2f - 0.2f, child.gameObject.transform.position.z);
                }
                if (objectList[child.gameObject.name].autoFitWithWall)
                {
                    GameObject targetWall;
                    GameObject brush = GameObject.Find("Brush_" + child.gameObject.name);
                    // The brush's parent name identifies which wall the object is on, and the
                    // brush must exist for every wall type.
                    string targetWallName = brush.transform.parent.name;
                    Bounds b;
                    // A disabled collider reports empty bounds, so it is briefly enabled to read
                    // the real centre, then disabled again.
                    if (!child.gameObject.GetComponent<BoxCollider>().enabled)
                    {
                        child.gameObject.GetComponent<BoxCollider>().enabled = true;
                        b = child.gameObject.GetComponent<BoxCollider>().bounds;
                        child.gameObject.GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        b = child.gameObject.GetComponent<BoxCollider>().bounds;
                    }
                    switch (targetWallName)
                    {
                        case "tragetNorthWall":
                            targetWall = GameObject.Find("northWall");
                            // The object is snapped onto the wall's plane. The brush gets the
                            // object's coordinate along the wall (negated for north and west), the
                            // box centre height, and z 0.
                            child.gameObject.transform.position = new Vector3(child.gameObject.transform.position.x, child.gameObject.transform.position.y, targetWall.transform.position.z);
                            brush.transform.position = new Vector3(-child.gameObject.transform.position.x, b.center.y, 0);
                            break;

                        case "tragetEastWall":
                            targetWall = GameObject.Find("eastWall");
                            child.gameObject.transform.position = new Vector3(targetWall.transform.position.x, child.gameObject.transform.position.y, child.gameObject.transform.position.z);
                            brush.transform.position = new Vector3(child.gameObject.transform.position.z, b.center.y, 0);
                            break;

                        case "tragetSouthWall":
                            targetWall = GameObject.Find("southWall");
                            child.gameObject.transform.position = new Vector3(child.gameObject.transform.position.x, child.gameObject.transform.position.y, targetWall.transform.position.z);
                            brush.transform.position = new Vector3(child.gameObject.transform.position.x, b.center.y, 0);
                            break;

                        case "tragetWestWall":
                            targetWall = GameObject.Find("westWall");
                            child.gameObject.transform.position = new Vector3(targetWall.transform.position.x, child.gameObject.transform.position.y, child.gameObject.transform.position.z);
                            brush.transform.position = new Vector3(-child.gameObject.transform.position.z, b.center.y, 0);
                            break;
                    }
                    // Resizes the brush after the move so the next cut matches the object.
                    cuttingMesh.ResizeBrush(child.gameObject);
                }
            }
        }
    }

    //to load objects from server of saved design (coroutine)
    public IEnumerator LoadRoomObject(ObjectDatas roomObject)
    {
        // An entry whose name is already recorded is skipped, so repeated loads of the same saved
        // object do nothing.
        if (!objectList.ContainsKey(roomObject.objectName))
        {
            ObjectProperties objectProperties = new ObjectProperties(roomObject.objectType, roomObject.canChangeElevation, roomObject.autoFitWithWall, gravityObjects.Contains(roomObject.objectType));
            // The entry is recorded before loading, so it stays in objectList even if no instance
            // is created.
            objectList.Add(roomObject.objectName, objectProperties);
            GameObject loadFurniture = null;

            string modelPath = Application.persistentDataPath + "/3DModels";
            if (basicObjects.Contains(roomObject.objectType))
            {
                modelPath += "/BasicModels";
            }
            // A local bundle is used only when its path stays inside the models folder and the
            // file exists; otherwise it is fetched from the server.
            if (IsInsideFolder(modelPath, Path.Combine(modelPath, roomObject.objectType)) && File.Exists(Path.Combine(modelPath, roomObject.objectType)))
            {
                //unity's new command for asset bundle
                AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(Path.Combine(modelPath, roomObject.objectType));
                yield return bundleLoadRequest;

                var myLoadedAssetBundle = bundleLoadRequest.assetBundle;
                if (myLoadedAssetBundle != null)
                {
                    var assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(roomObject.objectType);
                    yield return assetLoadRequest;

                    var prefab = assetLoadRequest.asset as GameObject;
                    yield return prefab;
                    if (prefab != null)
                    {
                        loadFurniture = Instantiate(prefab);

                        yield return loadFurniture;

                        DestroyImmediate(prefab, true);
                    }
                    else
                    {
                        showMessage.text = "Unable to load the object from asset bundle!";
                        showMessage.enabled = true;
                        yield return new WaitForSeconds(3f);
                        showMessage.enabled = false;
                    }

                    // Unload(false) keeps the instantiated copy intact.
                    myLoadedAssetBundle.Unload(false);//new way to unload assetbundle
                }
                else
                {
                    showMessage.text = "Null asset bundle!";
                    showMessage.enabled = true;
                    yield return new WaitForSeconds(3f);
                    showMessage.enabled = false;
                }
            }
            else
            {
                string URL = "http://models.example/3DModelsAndroid/" + roomObject.objectType;
                // The server path loads the bundle into memory rather than to a file.
                UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(URL);

                yield return uwr.SendWebRequest();

                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    showMessage.text = "Unable to load the object from server!";
                    showMessage.enabled = true;
                    yield return new WaitForSeconds(3f);
                    showMessage.enabled = false;                  
                }
                else
                {
                    var bundle = DownloadHandlerAssetBundle.GetContent(uwr);

                    if (bundle != null)
                    {
                        GameObject prefab = bundle.LoadAsset<GameObject>(roomObject.objectType);
                        yield return prefab;

                        if (prefab != null)
                        {
                            loadFurniture = Instantiate(prefab);

                            yield return loadFurniture;

                            DestroyImmediate(prefab, true);
                        }
                        else
                        {
                            showMessage.text = "Unable to load the object from asset bundle!";
                            showMessage.enabled = true;
                            yield return new WaitForSeconds(3f);
                            showMessage.enabled = false;
                        }

                        bundle.Unload(false);
                    }
                    else
                    {
                        showMessage.text = "Null asset bundle!";
                        showMessage.enabled = true;
                        yield return new WaitForSeconds(3f);
                        showMessage.enabled = false;
                    }
                }
                uwr.Dispose();
                // After the in-memory attempt, whether it worked or not, the bundle is also saved
                // to disk and waited for, so later loads can take the local path.
                yield return StartCoroutine(DownloadAsset(URL, roomObject.objectType));
            }

            //setting objects transform positions and rotation
            if (loadFurniture != null)
            {
                saveDesign.GetObjectList(objectList);
                loadFurniture.name = roomObject.objectName;
                loadFurniture.transform.parent = roomObjects.transform;

                AddHighlighter(loadFurniture);

                loadFurniture.AddComponent<BoxCollider>();
                loadFurniture.AddComponent<MeshCollider>();
                loadFurniture.AddComponent<ObjectController>();
                loadFurniture.GetComponent<ObjectController>().GetObjectProperties(objectProperties);
                loadFurniture.GetComponent<ObjectController>().HighlighterEnable(false);

                // Scale, position and rotation come from the saved data, so scaleFactor is not
                // applied a second time.
                loadFurniture.transform.localScale = new Vector3(roomObject.objectScale.x, roomObject.objectScale.y, roomObject.objectScale.z);
                loadFurniture.transform.position = new Vector3(roomObject.objectPosition.x, roomObject.objectPosition.y, roomObject.objectPosition.z);
                loadFurniture.transform.rotation = Quaternion.Euler(roomObject.objectRotation.x, roomObject.objectRotation.y, roomObject.objectRotation.z);

                //fitting the loaded object to its wall if it is auto fit with wall
                if (roomObject.autoFitWithWall)
                {                    
                    // The brush is created and walls gathered, then the brush is attached to its
                    // saved parent. ResetPosition then re-snaps every placed object, not only this
                    // one.
                    cuttingMesh.CreateBrush(loadFurniture);
                    objectsAutoFit.GetWalls(loadFurniture);
                    objectsAutoFit.SetParent(roomObject.objectName, roomObject.brushParentName);
                    ResetPosition();
                    FindObjectOfType<HideWalls>().CheckHideObjectWithWall(loadFurniture);
                }
                else
                {
                    // Non-wall objects disable the box collider, matching objects placed by
                    // dragging.
                    loadFurniture.GetComponent<BoxCollider>().enabled = false;
                }
                clearRoomObjectIcon.GetComponent<Button>().interactable = true;
            }
        }
        yield return null;
        // Runs even when the name was already recorded and nothing was loaded.
        Resources.UnloadUnusedAssets();
    }

    //for cloning an object
    public void DuplicateObject(GameObject duplicateObject, ObjectProperties objectProperty)
    {
        // The clone copies the original's components, including the ObjectController used below.
        GameObject cloneObject = Instantiate(duplicateObject);

        //to avoid disturb in Autofit script
        if (cloneObject.GetComponent<Rigidbody>() != null)
        {
            Destroy(cloneObject.GetComponent<Rigidbody>());
        }

        // The clone gets a fresh key and is recorded with the same properties as the original.
        objectName = GenerateKey();
        objectList.Add(objectName, objectProperty);
        saveDesign.GetObjectList(objectList);
        cloneObject.name = objectName;
        cloneObject.transform.parent = roomObjects.transform;
        // The copy is offset 3 units in x and z so it does not overlap the original.
        cloneObject.transform.position = new Vector3(duplicateObject.transform.position.x + 3f, duplicateObject.transform.position.y, duplicateObject.transform.position.z + 3f);
        cloneObject.transform.rotation = duplicateObject.transform.rotation;
        cloneObject.GetComponent<ObjectController>().GetObjectProperties(objectProperty);
        cloneObject.GetComponent<ObjectController>().thisObject = false;
        cloneObject.GetComponent<ObjectController>().HighlighterEnable(false);
        if (objectProperty.autoFitWithWall)
        {
            // The clone is fitted and cut, then GetWalls is called on the original so
            // ObjectsAutoFit is left working with the original again.
            objectsAutoFit.GetWalls(cloneObject);
            cuttingMesh.CreateBrush(cloneObject);
            cuttingMesh.GetTragetWalls();
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
            objectsAutoFit.GetWalls(duplicateObject);
        }

        // Recorded as an insert, so undoing removes the copy like a dragged-in object.
        string value = cloneObject.name + "," + objectProperty.autoFitWithWall.ToString();
        FindObjectOfType<UndoActions>().SetUndoStack("InsertObject", value);
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    //remove object
    public void RemoveObject(string objectName)
    {
        // Removing a name that is not present does nothing. The clear button is disabled once
        // nothing remains.
        objectList.Remove(objectName);
        saveDesign.GetObjectList(objectList);
        if (objectList.Count == 0)
        {
            clearRoomObjectIcon.GetComponent<Button>().interactable = false;
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    //clear room button
    public void clearRoomObjects()
    {
        // Opens the clear-room confirmation after closing other panels and clearing the selection.
        // It also sets loadUnity to false and seconds to 0 on UICanvasController.
        stopUIInteraction.SetActive(true);
        FindObjectOfType<UserGuide>().CloseClearRoom();
        FindObjectOfType<UICanvasController>().OpenCloseIcons("empty");
        FindObjectOfType<UICanvasController>().Cancel();
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        objectControllerFunctions.No();
        clearRoomObjectIcon.GetComponent<Button>().interactable = false;
        clearRoomObjectConform.SetActive(true);
        FindObjectOfType<UICanvasController>().HighlighterDisable();
        objectControllerFunctions.GetObjectDetails(true, null, Vector3.zero, null);
        FindObjectOfType<UICanvasController>().ObjectControllerEnable(false);
        FindObjectOfType<UICanvasController>().loadUnity = false;
        FindObjectOfType<UICanvasController>().seconds = 0;
    }

    public void Yes()
    {
        FindObjectOfType<UICanvasController>().loadUnity = true;
        // The undo entry and snapshot are taken before Clear, so the cleared objects can be
        // restored.
        FindObjectOfType<UndoActions>().SetUndoStack("ClearRoom", "All");
        FindObjectOfType<UndoActions>().SetObjectDataList(objectList);
        objectList.Clear();
        saveDesign.GetObjectList(objectList);
        Transform children = roomObjects.transform;
        foreach (Transform child in children)
        {
            if (child.gameObject.GetComponent<MeshFilter>() != null)
                Destroy(child.gameObject.GetComponent<MeshFilter>().mesh);
            Destroy(child.gameObject);
            // The name is still readable because Destroy takes effect at the end of the frame.
            Destroy(GameObject.Find("Brush_" + child.gameObject.name));
        }
        // The walls are re-cut after a short delay, once the destroyed brushes are gone.
        StartCoroutine(Delay(0.03f));
        clearRoomObjectConform.SetActive(false);
        stopUIInteraction.SetActive(false);
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }
    public void No()
    {
        // Only acts while the confirmation is open, and undoes what clearRoomObjects disabled.
        if (clearRoomObjectConform.activeSelf)
        {
            FindObjectOfType<UICanvasController>().loadUnity = true;
            clearRoomObjectConform.SetActive(false);
            clearRoomObjectIcon.GetComponent<Button>().interactable = true;
            FindObjectOfType<UICanvasController>().ObjectControllerEnable(true);
            stopUIInteraction.SetActive(false);
        }
    }

    //highlighter method
    private void AddHighlighter(GameObject furniture)
    {
        // An OutLine is added to each direct child, or to the object itself when it has no
        // children.
        Transform children = furniture.transform;
        if (children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.AddComponent<OutLine>();
            }
        }
        else
        {
            furniture.AddComponent<OutLine>();
        }
    }

    //checks that a file path lies within the given folder
    private static bool IsInsideFolder(string folder, string path)
    {
        // Both paths are made absolute, and the root gets exactly one trailing separator. This
        // stops a sibling such as "3DModelsX" from passing as a prefix of "3DModels".
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }

    //this coroutine recuts the walls after a short delay
    private IEnumerator Delay(float delay)
    {
        // Waits so that earlier Destroy calls have taken effect before target walls are gathered
        // and re-cut.
        yield return new WaitForSeconds(delay);
        cuttingMesh.GetTragetWalls();
        cuttingMesh.CutCube();
        Resources.UnloadUnusedAssets();
    }
}
