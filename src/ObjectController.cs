/*
 * Handles single-finger touch on one room object: a quick tap toggles its selection and outline,
 * and a drag while it is selected moves it through the shared ObjectControllerFunctions. Each
 * instance raycasts every frame and reacts only when the hit collider carries its own name, or
 * when a tap lands on another object from the downloaded list, which deselects this one. Selection
 * state lives in thisObject, isBegan and isMoving, and a touch must begin on the selected object
 * to set isBegan before Moved phases drag it. On release, an auto-fit object not left on a target
 * wall snaps back to the position taken at touch start, and a real drag pushes an undo record.
 */
using System.Globalization;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ObjectController : MonoBehaviour
{
    /// <summary>
    /// True while this object is the selected one; a quick tap flips it.
    /// </summary>
    [HideInInspector]
    public bool thisObject;
    [HideInInspector]
    public bool isMoving;
    /// <summary>
    /// Position captured when a touch begins or a tap selects; a rejected drop restores the object
    /// to it, and ObjectControllerFunctions also writes it back after button moves.
    /// </summary>
    [HideInInspector]
    public Vector3 roomObjectPosition;

    /// <summary>
    /// Screen position where the current touch began, compared on release to tell a drag from a
    /// stationary press.
    /// </summary>
    Vector2 startPosition = Vector2.zero;
    bool isBegan;
    /// <summary>
    /// Position record captured at touch start and pushed to the undo stack only if the drag
    /// exceeds one pixel.
    /// </summary>
    string undoData;
    /// <summary>
    /// Time of the last Began phase, used to measure tap length.
    /// </summary>
    float touchTime;
    
    ObjectProperties objectProperty;
    Dictionary<string, ObjectProperties> objectList;
    ObjectsAutoFit objectsAutoFit;
    CuttingMesh cuttingMesh;
    ObjectControllerFunctions objectControllerFunctions;
    DownloadAssetObject downloadAssetObject;
    CameraController cameraController;
    SaveDesign saveDesign;

    private void Start()
    {
        objectsAutoFit = FindObjectOfType<ObjectsAutoFit>();
        cuttingMesh = FindObjectOfType<CuttingMesh>();
        objectControllerFunctions = FindObjectOfType<ObjectControllerFunctions>();
        downloadAssetObject = FindObjectOfType<DownloadAssetObject>();
        cameraController = FindObjectOfType<CameraController>();
        saveDesign = FindObjectOfType<SaveDesign>();
    }

    /// <summary>
    /// Returns true when the topmost EventSystem hit for the first touch is outside layer 5,
    /// Unity's built-in UI layer, so touches on UI panels neither select nor move room objects. A
    /// touch with no hits at all also returns false.
    /// </summary>
    bool IsPointerOverRoom()
    {
        PointerEventData pE = new PointerEventData(EventSystem.current);

        pE.position = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
        List<RaycastResult> result = new List<RaycastResult>();

        EventSystem.current.RaycastAll(pE, result);

        if (result.Count <= 0)
        {
            return false;
        }
        else
        {
            if (result[0].gameObject.layer == 5)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Must be called before any touch reaches this object, since ByTouch reads objectProperty on
    /// touch start and on release.
    /// </summary>
    public void GetObjectProperties(ObjectProperties objectProperties)
    {
        objectProperty = objectProperties;
    }

    void Update()
    {
        ByTouch();
    }

    void ByTouch()
    {
        // Only single-finger input is handled; with two or more touches nothing in this method
        // runs.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (IsPointerOverRoom())
            { 
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                if (Physics.Raycast(ray, out RaycastHit hit))
                {
                    // Objects are matched by name, so each room object needs a unique name for
                    // this test to pick the right one.
                    if (hit.collider.name == gameObject.name)
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            touchTime = Time.time;
                            startPosition = touch.position;
                            // Auto-fit objects prepare wall data at the start of every touch,
                            // before any drag can call FitToWall or CutCube.
                            if (objectProperty.autoFitWithWall)
                            {
                                objectsAutoFit.GetWalls(gameObject);
                                cuttingMesh.GetTragetWalls();
                            }
                            if (thisObject)
                            {
                                isBegan = true;
                                roomObjectPosition = gameObject.transform.position;
                                // Record is name, auto-fit flag, x, y, z joined by commas;
                                // invariant culture keeps the decimal separator a period so no
                                // extra commas enter the record.
                                undoData = gameObject.name + "," + objectProperty.autoFitWithWall + "," + gameObject.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + gameObject.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + gameObject.transform.position.z.ToString(CultureInfo.InvariantCulture);
                            }
                        }

                        if (touch.phase == TouchPhase.Ended)
                        {
                            // Began and Ended within 0.2 seconds counts as a tap; e.g. a 0.15 s
                            // touch toggles selection and a 0.3 s touch does not.
                            if (Time.time - touchTime < 0.2f)
                            {
                                thisObject = !thisObject;
                                isBegan = false;
                                HighlighterEnable(thisObject);
                                if (thisObject)
                                {
                                    roomObjectPosition = gameObject.transform.position;
                                    objectControllerFunctions.GetObjectDetails(thisObject, gameObject, roomObjectPosition, objectProperty);
                                }
                                else
                                {
                                    FindObjectOfType<UserGuide>().CloseSelectObject();
                                    FindObjectOfType<UserGuide>().ObjectController(false);
                                    // !thisObject is true here, so GetObjectDetails takes its
                                    // null-object branch and closes the controller panels.
                                    objectControllerFunctions.GetObjectDetails(!thisObject, null, roomObjectPosition, null);
                                    // Removes any Rigidbody left from PlaceObject before the
                                    // collider goes back to non-convex.
                                    StartCoroutine(RemoveConvex());
                                    cameraController.enabled = true;
                                }
                            }
                        }
                        // Keeps an unselected object from being dragged by a later Moved phase.
                        if (!thisObject)
                        {
                            isBegan = false;
                        }
                    }
                    else
                    {
                        objectList = downloadAssetObject.SendObjectList();

                        // isMoving blocks this while dragging, so a finger passing over another
                        // listed object cannot deselect the one being moved.
                        if (objectList.ContainsKey(hit.collider.name) && !isMoving)
                        {
                            if (touch.phase == TouchPhase.Began)
                            {
                                touchTime = Time.time;
                            }

                            if (touch.phase == TouchPhase.Ended)
                            {
                                if (Time.time - touchTime < 0.2f)
                                {
                                    thisObject = false;
                                    isBegan = false;
                                    objectControllerFunctions.GetObjectDetails(thisObject, null, roomObjectPosition, null);
                                    HighlighterEnable(thisObject);
                                    StartCoroutine(RemoveConvex());
                                }
                            }
                        }
                    }

                    // Drags move the object only when the touch began on it while selected;
                    // ObjectMoving reads the finger's delta each frame.
                    if (touch.phase == TouchPhase.Moved)
                    {
                        if (isBegan)
                        {
                            if (!isMoving)
                            {
                                FindObjectOfType<UserGuide>().CloseMoveObject();
                                isMoving = true;
                                cameraController.enabled = false;
                            }

                            objectControllerFunctions.ObjectMoving();
                        }
                    }
                }
            }

            // Runs whether or not the raycast hit anything, so lifting the finger anywhere ends
            // the drag.
            if (touch.phase == TouchPhase.Ended)
            {
                if (thisObject)
                {
                    isBegan = false;
                    if (isMoving)
                    {
                        if (objectProperty.autoFitWithWall)
                        {
                            // If the object's Brush_ companion is not parented under a
                            // TragetWall-tagged object, the drop is rejected: the object returns
                            // to roomObjectPosition and fitting and cutting are redone there.
                            if (GameObject.Find("Brush_" + gameObject.name).transform.parent.tag != "TragetWall")
                            {
                                gameObject.transform.position = roomObjectPosition;
                                objectsAutoFit.FitToWall();
                                cuttingMesh.CutCube();
                            }
                        }
                        float distance = Vector2.Distance(touch.position, startPosition);

                        // A move of one pixel or less leaves no undo entry; e.g. a 0.5 px jitter
                        // is ignored.
                        if (distance > 1f)
                        {
                            FindObjectOfType<UndoActions>().SetUndoStack("ObjectPositionChange", undoData);
                        }

                        cameraController.enabled = true;
                        isMoving = false;
                        // Marks the design as changed so it is saved and captured again.
                        saveDesign.isSaved = false;
                        saveDesign.isCapture = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles the OutLine on each direct child when the object has any, otherwise on the object
    /// itself; a child or object lacking the component makes this throw.
    /// </summary>
    public void HighlighterEnable(bool val)
    {
        Transform children = gameObject.transform;
        
        if(children.childCount > 0)
        {
            foreach (Transform child in children)
            {
                child.gameObject.GetComponent<cakeslice.OutLine>().enabled = val;
            }
        }
        else
        {
            gameObject.GetComponent<cakeslice.OutLine>().enabled = val;
        }
    }

    /// <summary>
    /// Closes the controller panels through the null-object path of GetObjectDetails and removes
    /// the outline.
    /// </summary>
    public void HideObjectWithWall()
    {
        objectControllerFunctions.GetObjectDetails(true, null, Vector3.zero, null);
        HighlighterEnable(false);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the 0.5 s wait lets the Rigidbody go before
    /// the MeshCollider turns non-convex, which Unity does not allow on a non-kinematic Rigidbody.
    /// </summary>
    IEnumerator RemoveConvex()
    {
        if (gameObject.GetComponent<Rigidbody>() != null)
        {
            Destroy(gameObject.GetComponent<Rigidbody>());
            yield return new WaitForSeconds(0.5f);
            gameObject.GetComponent<MeshCollider>().convex = false;
        }
    }
}
