/*
 * Drives the selected room object from the controller panels: it stores the object, its properties
 * and a reference position sent through GetObjectDetails, then moves it by drag deltas or by
 * direction buttons mapped to the camera's yaw. Every movement path records an undo entry on its
 * first step, refits and recuts walls for auto-fit objects, and marks the design unsaved. Update
 * watches for the finger lifting after a button press to revert auto-fit objects that left the
 * target wall, and ends gravity placement once the object stops falling. Deletion runs through a
 * confirmation panel, Yes, and a short delayed coroutine that recuts walls before destroying the
 * object.
 */
using System.Globalization;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ObjectControllerFunctions : MonoBehaviour
{
    /// <summary>
    /// Screen density, shared by all instances; speeds are divided by it so a swipe or step covers
    /// a similar world distance on screens of different density.
    /// </summary>
    static float screenDPI;

    #region All Buttons
    public GameObject objectControllerPanel;
    public GameObject objectNavicationController;
    public GameObject stopUIInteration;
    public GameObject up;
    public GameObject down;
    public GameObject expand;
    public Button placeObject;
    public Button cloneObject;
    public GameObject objectTransformPanel;
    public GameObject deleteObjectConform;
    public Button delete;

    #endregion

    /// <summary>
    /// rotSpeed scales drag deltas; moveSpeed is the step per button call, set each time an object
    /// is selected.
    /// </summary>
    float rotSpeed, yRotation, moveSpeed;

    /// <summary>
    /// longPressStart is true from the first step of a button press until Update sees the finger
    /// lift; isAutoFitHeight is true while a placed object is still falling.
    /// </summary>
    bool longPressStart, positionChange, isAutoFitHeight;

    private GameObject roomObj;
    private Vector3 roomObjectPosition;
    ObjectProperties objectProperty;
    ObjectsAutoFit objectsAutoFit;
    CuttingMesh cuttingMesh;
    SaveDesign saveDesign;
    DownloadAssetObject downloadAssetObject;
    UICanvasController uICanvasController;

    void Start()
    {
        screenDPI = Screen.dpi;
        // E.g. 360 dpi gives rotSpeed 5, so a 10 px drag moves 10 * 5 * Deg2Rad, about 0.87 world
        // units.
        rotSpeed = 1800 / screenDPI;
        objectsAutoFit = FindObjectOfType<ObjectsAutoFit>();
        cuttingMesh = FindObjectOfType<CuttingMesh>();
        saveDesign = FindObjectOfType<SaveDesign>();
        downloadAssetObject = FindObjectOfType<DownloadAssetObject>();
        uICanvasController = FindObjectOfType<UICanvasController>();
    }

    /// <summary>
    /// Acts only when thisObject is true. With an object it selects it and shows whichever panel
    /// fits the current UI state; with null it clears the selection and closes every open panel.
    /// </summary>
    public void GetObjectDetails(bool thisObject, GameObject roomObject, Vector3 position, ObjectProperties objectProperties)
    {
        if (thisObject == true)
        {
            if (roomObject != null)
            {
                roomObj = roomObject;
                roomObjectPosition = position;
                objectProperty = objectProperties;
                EnableIcons();
                // If the navigation or transform panel is already open, switching objects keeps it
                // open and refreshes it for the new object.
                if (objectNavicationController.activeSelf)
                {
                    SetElevationController();
                }
                else if (objectTransformPanel.activeSelf)
                {
                    FindObjectOfType<TransformObject>().GetDetails(roomObj, objectProperty);
                }
                else
                {
                    FindObjectOfType<UserGuide>().EditMainMenu(false);
                    FindObjectOfType<UserGuide>().EditCameraController(false);
                    objectControllerPanel.SetActive(true);
                    FindObjectOfType<UserGuide>().ObjectController(true);
                    if (expand.activeSelf)
                    {
                        expand.SetActive(false);
                    }
                }
                // Auto-fit objects step twice as far; e.g. at 240 dpi moveSpeed is 2 with auto-fit
                // and 1 without.
                if (objectProperty.autoFitWithWall)
                {
                    moveSpeed = 480 / screenDPI;
                }
                else
                {
                    moveSpeed = 240 / screenDPI;
                }

                uICanvasController.loadUnity = false;
                uICanvasController.seconds = 0f;                
            }
            else
            {
                // Update skips all its work once roomObj is null.
                roomObj = null;
                uICanvasController.loadUnity = true;
                if (objectNavicationController.activeSelf)
                {
                    CloseNavigationController();
                }
                if (objectTransformPanel.activeSelf)
                {
                    FindObjectOfType<TransformObject>().Ok();
                }
                if (expand.activeSelf)
                {
                    expand.SetActive(false);
                }
                if (objectControllerPanel.activeSelf)
                {
                    objectControllerPanel.SetActive(false);
                    FindObjectOfType<UserGuide>().ObjectController(false);
                }
            }
        }
    }

    void Update()
    {
        // Handles the release that ends a button press; drags through ObjectController are
        // resolved there instead.
        if (roomObj != null)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (longPressStart)
                    {
                        if (objectProperty.autoFitWithWall)
                        {
                            if (positionChange)
                            {
                                // A rejected drop puts the object back at roomObjectPosition,
                                // calls ReleaseUndoStack, and refits and recuts; an accepted one
                                // makes the new position the reference.
                                if (GameObject.Find("Brush_" + roomObj.name).transform.parent.tag != "TragetWall")
                                {
                                    roomObj.transform.position = roomObjectPosition;
                                    FindObjectOfType<UndoActions>().ReleaseUndoStack();
                                    
                                    objectsAutoFit.FitToWall();
                                    cuttingMesh.CutCube();
                                }
                                else
                                {
                                    roomObjectPosition = roomObj.transform.position;
                                }
                                // Copies the reference to the object's ObjectController so a later
                                // rejected drag there restores the same point.
                                roomObj.GetComponent<ObjectController>().roomObjectPosition = roomObjectPosition;
                            }
                        }
                        // Resetting lets the next button press record its own undo entry.
                        longPressStart = false;
                    }
                }
            }
            // StopMoving is started on every frame while the flag is set, so several copies run at
            // once; the first whose two height samples match clears the flag.
            if (isAutoFitHeight)
            {
                StartCoroutine(StopMoving());
            }
        }
    }

    /// <summary>
    /// Treats the placed object as landed when its height is unchanged across 0.2 seconds, then
    /// removes the Rigidbody, waits 0.5 s for the deferred Destroy before making the collider
    /// non-convex, and re-enables the place, clone and delete buttons. If no object is selected, it
    /// only restores the flag and buttons.
    /// </summary>
    IEnumerator StopMoving()
    {
        if (roomObj != null)
        {
            float elevation = roomObj.transform.position.y;
            yield return new WaitForSeconds(0.2f);
            if (roomObj != null)
            {
                // Exact float equality: any change in y during the 0.2 s means the object is still
                // falling, and this copy ends without action.
                if (roomObj.transform.position.y == elevation)
                {
                    if (roomObj.GetComponent<Rigidbody>())
                    {
                        Destroy(roomObj.GetComponent<Rigidbody>());
                    }
                    yield return new WaitForSeconds(0.5f);
                    if(roomObj != null)
                    {
                        roomObj.GetComponent<MeshCollider>().convex = false;
                    }
                    isAutoFitHeight = false;
                    placeObject.interactable = true;
                    cloneObject.interactable = true;
                    delete.interactable = true;
                }
            }
        }
        else
        {
            isAutoFitHeight = false;
            placeObject.interactable = true;
            cloneObject.interactable = true;
            delete.interactable = true;
        }

    }

    /// <summary>
    /// Place is offered only for objects whose properties enable gravity.
    /// </summary>
    void EnableIcons()
    {
        if (objectProperty.gravity)
        {
            placeObject.interactable = true;
        }
        else
        {
            placeObject.interactable = false;
        }
    }

    /// <summary>
    /// Called by ObjectController for each Moved touch; converts the finger's pixel delta into
    /// world offsets scaled by rotSpeed and Deg2Rad.
    /// </summary>
    public void ObjectMoving()
    {
        yRotation = Camera.main.transform.eulerAngles.y;

        Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;

        float horizontal = touchDeltaPosition.x * rotSpeed * Mathf.Deg2Rad;
        float vertical = touchDeltaPosition.y * rotSpeed * Mathf.Deg2Rad;

        // In an orthographic view whose rotation quaternion has an x component of exactly zero,
        // the drag moves in the x–y plane, changing y only when elevation may change; other views
        // move on the floor plane.
        if (Camera.main.orthographic)
        {
            if (Camera.main.transform.rotation.x == 0)
            {
                if (objectProperty.canChangeElevation)
                {
                    roomObj.transform.position = new Vector3(roomObj.transform.position.x + horizontal, roomObj.transform.position.y + vertical, roomObj.transform.position.z);
                }
                else
                {
                    roomObj.transform.position = new Vector3(roomObj.transform.position.x + horizontal, roomObj.transform.position.y, roomObj.transform.position.z);
                }
            }
            else
            {
                // Camera yaw is split into four 90-degree sectors so the drag follows the screen;
                // e.g. at yaw 90 a rightward swipe moves toward -z and an upward swipe toward +x.
                // A yaw of exactly 45, 135, 225 or 315 matches no sector and leaves the object
                // still for that frame.
                if (yRotation > 315f || yRotation < 45f)
                {
                    roomObj.transform.position = new Vector3(roomObj.transform.position.x + horizontal, roomObj.transform.position.y, roomObj.transform.position.z + vertical);
                }
                else if (yRotation > 45f && yRotation < 135f)
                {
                    roomObj.transform.position = new Vector3(roomObj.transform.position.x + vertical, roomObj.transform.position.y, roomObj.transform.position.z - horizontal);
                }
                else if (yRotation > 135f && yRotation < 225f)
                {
                    roomObj.transform.position = new Vector3(roomObj.transform.position.x - horizontal, roomObj.transform.position.y, roomObj.transform.position.z - vertical);
                }
                else if (yRotation > 225f && yRotation < 315f)
                {
                    roomObj.transform.position = new Vector3(roomObj.transform.position.x - vertical, roomObj.transform.position.y, roomObj.transform.position.z + horizontal);
                }
            }
        }
        else
        {
            // Perspective views use the same yaw sectors as the tilted orthographic case.
            if (yRotation > 315f || yRotation < 45f)
            {
                roomObj.transform.position = new Vector3(roomObj.transform.position.x + horizontal, roomObj.transform.position.y, roomObj.transform.position.z + vertical);
            }
            else if (yRotation > 45f && yRotation < 135f)
            {
                roomObj.transform.position = new Vector3(roomObj.transform.position.x + vertical, roomObj.transform.position.y, roomObj.transform.position.z - horizontal);
            }
            else if (yRotation > 135f && yRotation < 225f)
            {
                roomObj.transform.position = new Vector3(roomObj.transform.position.x - horizontal, roomObj.transform.position.y, roomObj.transform.position.z - vertical);
            }
            else if (yRotation > 225f && yRotation < 315f)
            {
                roomObj.transform.position = new Vector3(roomObj.transform.position.x - vertical, roomObj.transform.position.y, roomObj.transform.position.z + horizontal);
            }
        }

        // LimitAutoFitObjects, FitToWall and CutCube run in that order after every step of an
        // auto-fit object.
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
    }

    /// <summary>
    /// Enables the up and down long-press buttons only for objects that may change elevation.
    /// </summary>
    void SetElevationController()
    {
        if (objectProperty.canChangeElevation)
        {
            up.GetComponent<ButtonLongPress>().enabled = true;
            down.GetComponent<ButtonLongPress>().enabled = true;
            up.GetComponent<Image>().color = Color.white;
            down.GetComponent<Image>().color = Color.white;
        }
        else
        {
            up.GetComponent<ButtonLongPress>().enabled = false;
            down.GetComponent<ButtonLongPress>().enabled = false;
            // Disabled buttons are shown at 45 percent opacity.
            up.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.45f);
            down.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.45f);
        }
    }

    /// <summary>
    /// Swaps the main controller panel for the navigation panel, with elevation buttons set for the
    /// current object.
    /// </summary>
    public void OpenNavigationController()
    {
        FindObjectOfType<UserGuide>().CloseNavigationController();
        SetElevationController();
        objectControllerPanel.SetActive(false);
        objectNavicationController.SetActive(true);
        expand.SetActive(true);
    }

    /// <summary>
    /// Returns from the navigation panel to the main controller panel.
    /// </summary>
    public void CloseNavigationController()
    {
        FindObjectOfType<UserGuide>().CloseExpand();
        if (objectNavicationController.activeSelf)
        {
            objectNavicationController.SetActive(false);
        }
        expand.SetActive(false);
        objectControllerPanel.SetActive(true);
    }

    /// <summary>
    /// Loads the current object into TransformObject before showing its panel.
    /// </summary>
    public void OpenTransformPanel()
    {
        FindObjectOfType<UserGuide>().CloseTransformController();
        FindObjectOfType<TransformObject>().GetDetails(roomObj, objectProperty);
        objectControllerPanel.SetActive(false);
        objectTransformPanel.SetActive(true);
    }

    /// <summary>
    /// With an object selected, hides every controller panel and shows only expand;
    /// TransformObject's changeCount is zeroed when the transform panel closes this way.
    /// </summary>
    public void CheckObjectIsSelect()
    {
        if (roomObj != null)
        {
            if (objectControllerPanel.activeSelf)
            {
                objectControllerPanel.SetActive(false);
                FindObjectOfType<UserGuide>().ObjectController(false);
            }
            if(objectNavicationController.activeSelf)
            {
                objectNavicationController.SetActive(false);
                FindObjectOfType<UserGuide>().ObjectNavigationController(false);
            }
            if (objectTransformPanel.activeSelf)
            {
                FindObjectOfType<TransformObject>().changeCount = 0;
                objectTransformPanel.SetActive(false);
                FindObjectOfType<UserGuide>().ObjectTransformController(false);
            }
            expand.SetActive(true);
        }
    }

    /// <summary>
    /// Steps the object by moveSpeed along the world axis nearest the camera's forward: +z at yaw
    /// near 0, +x near 90, -z near 180, -x near 270. Only the first call of a press records the
    /// undo entry; later calls just move until Update sees the release.
    /// </summary>
    public void MoveFrontFunction()
    {
        if (!longPressStart)
        {
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            FindObjectOfType<UserGuide>().CloseForntBack();
        }
        longPressStart = true;
        positionChange = true;
        
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObj.transform.position += new Vector3(0, 0, moveSpeed);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObj.transform.position += new Vector3(moveSpeed, 0, 0);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObj.transform.position += new Vector3(0, 0, -moveSpeed);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObj.transform.position += new Vector3(-moveSpeed, 0, 0);
        }
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    /// <summary>
    /// Opposite of MoveFrontFunction on the same yaw sectors: -z at yaw near 0, -x near 90.
    /// </summary>
    public void MoveBackFunction()
    {
        if (!longPressStart)
        {
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            FindObjectOfType<UserGuide>().CloseForntBack();
        }
        longPressStart = true;
        positionChange = true;
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObj.transform.position += new Vector3(0, 0, -moveSpeed);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObj.transform.position += new Vector3(-moveSpeed, 0, 0);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObj.transform.position += new Vector3(0, 0, moveSpeed);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObj.transform.position += new Vector3(moveSpeed, 0, 0);
        }
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    /// <summary>
    /// Steps toward the camera's left: -x at yaw near 0, +z near 90, +x near 180, -z near 270.
    /// </summary>
    public void MoveLeftFunction()
    {
        if (!longPressStart)
        {
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            FindObjectOfType<UserGuide>().CloseLeftRight();
        }
        longPressStart = true;
        positionChange = true;
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObj.transform.position += new Vector3(-moveSpeed, 0, 0);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObj.transform.position += new Vector3(0, 0, moveSpeed);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObj.transform.position += new Vector3(moveSpeed, 0, 0);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObj.transform.position += new Vector3(0, 0, -moveSpeed);
        }
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    /// <summary>
    /// Opposite of MoveLeftFunction: +x at yaw near 0, -z near 90, -x near 180, +z near 270.
    /// </summary>
    public void MoveRightFunction()
    {
        if (!longPressStart)
        {
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            FindObjectOfType<UserGuide>().CloseLeftRight();
        }
        longPressStart = true;
        positionChange = true;
        yRotation = Camera.main.transform.eulerAngles.y;

        if (yRotation > 315f || yRotation < 45f)
        {
            roomObj.transform.position += new Vector3(moveSpeed, 0, 0);
        }
        else if (yRotation > 45f && yRotation < 135f)
        {
            roomObj.transform.position += new Vector3(0, 0, -moveSpeed);
        }
        else if (yRotation > 135f && yRotation < 225f)
        {
            roomObj.transform.position += new Vector3(-moveSpeed, 0, 0);
        }
        else if (yRotation > 225f && yRotation < 315f)
        {
            roomObj.transform.position += new Vector3(0, 0, moveSpeed);
        }
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    /// <summary>
    /// Raises the object by moveSpeed regardless of camera yaw.
    /// </summary>
    public void MoveUpFunction()
    {
        if (!longPressStart)
        {
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            FindObjectOfType<UserGuide>().CloseUpDown();
        }
        longPressStart = true;
        positionChange = true;
        roomObj.transform.position += new Vector3(0, moveSpeed, 0);
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    public void MoveDownFunction()
    {
        if (!longPressStart)
        {
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            FindObjectOfType<UserGuide>().CloseUpDown();
        }
        longPressStart = true;
        positionChange = true;
        // Lowers by half a step; e.g. with moveSpeed 2 each call moves down 1.
        roomObj.transform.position += new Vector3(0, -moveSpeed / 2, 0);
        if (objectProperty.autoFitWithWall)
        {
            objectsAutoFit.LimitAutoFitObjects(objectProperty.canChangeElevation);
            objectsAutoFit.FitToWall();
            cuttingMesh.CutCube();
        }
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    /// <summary>
    /// Hands the selected object and its properties to DownloadAssetObject for cloning.
    /// </summary>
    public void Duplicate()
    {
        FindObjectOfType<UserGuide>().CloseCloneObject();
        downloadAssetObject.DuplicateObject(roomObj, objectProperty);
    }

    /// <summary>
    /// Only opens the confirmation; stopUIInteration blocks other UI and the delete button stays
    /// disabled until Yes or No finishes.
    /// </summary>
    public void DeleteObject()
    {
        FindObjectOfType<UserGuide>().CloseDeleteObject();
        stopUIInteration.SetActive(true);
        uICanvasController.ObjectControllerEnable(false);
        uICanvasController.DeactiveObjectList();
        uICanvasController.DeactiveFloorDesignList();
        deleteObjectConform.SetActive(true);
        delete.interactable = false;
        uICanvasController.loadUnity = false;
        uICanvasController.seconds = 0f;
    }
    
    /// <summary>
    /// Makes the collider convex and adds a Rigidbody with no drag and frozen rotation so the
    /// object falls under physics, since a non-convex MeshCollider cannot drive a non-kinematic
    /// Rigidbody. Place, clone and delete stay disabled until StopMoving sees it settle.
    /// </summary>
    public void PlaceObject()
    {
        roomObj.GetComponent<MeshCollider>().convex = true;
        if(roomObj.GetComponent<MeshCollider>().convex)
        {
            FindObjectOfType<UserGuide>().ClosePlaceObject();
            string undoData = roomObj.name + "," + objectProperty.autoFitWithWall + "," + roomObj.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + roomObj.transform.position.z.ToString(CultureInfo.InvariantCulture);
            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
            placeObject.interactable = false;
            cloneObject.interactable = false;
            delete.interactable = false;
            roomObj.AddComponent<Rigidbody>();
            roomObj.GetComponent<Rigidbody>().angularDrag = 0f;
            roomObj.GetComponent<Rigidbody>().drag = 0f;
            roomObj.GetComponent<Rigidbody>().freezeRotation = true;
            isAutoFitHeight = true;
            saveDesign.isSaved = false;
            saveDesign.isCapture = false;
        }
    }

    /// <summary>
    /// Records the name and properties on the undo stack before anything is destroyed, and removes
    /// the Brush_ companion of an auto-fit object.
    /// </summary>
    public void Yes()
    {
        uICanvasController.loadUnity = true;
        FindObjectOfType<UndoActions>().SetUndoStack("DeleteObject", roomObj.name);
        FindObjectOfType<UndoActions>().SetObjectData(roomObj.name, objectProperty);
        if (objectProperty.autoFitWithWall)
        {
            Destroy(GameObject.Find("Brush_" + roomObj.name));
        }
        // The short delay lets the Brush_ destruction, which Unity defers to the end of the frame,
        // finish before the walls are recut.
        StartCoroutine(DeleteGameObject(0.03f));
    }

    /// <summary>
    /// Does nothing unless the confirmation is showing.
    /// </summary>
    public void No()
    {
        if(deleteObjectConform.activeSelf)
        {
            FindObjectOfType<UserGuide>().ObjectController(true);
            // loadUnity is set back only when the main controller panel is closed.
            if(!objectControllerPanel.activeSelf)
            {
                uICanvasController.loadUnity = true;
            }
            uICanvasController.ObjectControllerEnable(true);
            deleteObjectConform.SetActive(false);
            delete.interactable = true;
            stopUIInteration.SetActive(false);
        }
    }

    /// <summary>
    /// Recuts walls, drops the object from the downloaded list and destroys it; roomObj.name is
    /// still readable after Destroy because that takes effect at the end of the frame.
    /// GetObjectDetails with null then clears roomObj and closes the panels.
    /// </summary>
    IEnumerator DeleteGameObject(float del)
    {
        yield return new WaitForSeconds(del);
        cuttingMesh.GetTragetWalls();
        cuttingMesh.CutCube();
        downloadAssetObject.RemoveObject(roomObj.name);

        Destroy(roomObj);
        GetObjectDetails(true, null, Vector3.zero, null);

        uICanvasController.ObjectControllerEnable(true);
        deleteObjectConform.SetActive(false);
        delete.interactable = true;
        // Frees assets no longer referenced after the removal.
        Resources.UnloadUnusedAssets();
        stopUIInteration.SetActive(false);
    }
}
