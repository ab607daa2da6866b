/********************************************************************************/
//  File Name:           CameraController.cs
//  Description:         This script controls the camera movements of main camera
/********************************************************************************/

using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
    public GameObject objectList;

    private bool isCameraRotation = true;
    private static float screenDPI;
    private float rotSpeed;//for rotation
    private float zoomSpeed;//for zoom

    public GameObject twoD;
    public GameObject threeD;
    public GameObject viewTwoD;
    public GameObject viewThreeD;

    private UICanvasController uICanvasController;
    private UserGuide userGuide;

    private void Start()
    {
        // Both speeds are divided by the screen density so that a swipe of the same physical
        // length has the same effect on any device. For example, at 480 dpi rotSpeed is 10 and
        // zoomSpeed is 0.1.
        screenDPI = Screen.dpi;
        rotSpeed = 4800 / screenDPI;
        zoomSpeed = 48 / screenDPI;
        uICanvasController = FindObjectOfType<UICanvasController>();
        userGuide = FindObjectOfType<UserGuide>();
    }

    //Checking that no UI element is touched
    private bool IsPointerOverRoom(int index)
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = new Vector2(Input.GetTouch(index).position.x, Input.GetTouch(index).position.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, results);
        if (results.Count > 0 && results[0].gameObject.layer == 5)
            return false;

        return true;
    }

    private void Update()
    {
        //garbage collector will run for every 30 frames
        if (Time.frameCount % 30 == 0)
        {
            System.GC.Collect();
        }

        int CountTouches = Input.touchCount;

        /*Single touch - Move in a plane;*/
        if (CountTouches == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            if (IsPointerOverRoom(0))
            {
                Vector2 delta = Input.GetTouch(0).deltaPosition;
                float y = delta.x * rotSpeed * Mathf.Deg2Rad;
                float x = delta.y * rotSpeed * Mathf.Deg2Rad;

                float yRotation = transform.eulerAngles.y;

                // The yaw is sorted into four 90-degree sectors, and each sector decides which
                // swipe axis maps to world x and z, so the pan follows the screen direction. For
                // example, at yaw 90 a swipe to the right moves along -z. Yaw exactly 45, 135, 225
                // or 315 matches no branch, so no pan happens at those angles.
                if (yRotation > 315 || yRotation < 45)
                    Camera.main.transform.position += new Vector3(y, 0, x);
                else if (yRotation > 45 && yRotation < 135)
                    Camera.main.transform.position += new Vector3(x, 0, -y);
                else if (yRotation > 135 && yRotation < 225)
                    Camera.main.transform.position += new Vector3(-y, 0f, -x);
                else if (yRotation > 225 && yRotation < 315)
                    Camera.main.transform.position += new Vector3(-x, 0, y);

                // After each pan the position goes through
                // UICanvasController.LimitCameraEnvironment, and then the pan hints are closed.
                uICanvasController.LimitCameraEnvironment();
                userGuide.CloseCameraMove();
                userGuide.ClosePreviewCameraMove();
            }
        }

        /*Two touch - Rotation;*/
        if (CountTouches == 2 && Input.GetTouch(1).phase == TouchPhase.Moved && isCameraRotation == true)
        {
            if (IsPointerOverRoom(0) && IsPointerOverRoom(1))
            {
                // If the first finger holds still, the second finger's vertical drag raises or
                // lowers the camera. If both fingers move, the first finger's drag changes pitch
                // and yaw.
                if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                {
                    float delta = Input.GetTouch(1).deltaPosition.y;
                    // This uses the same factor as panning; for example, at 480 dpi, 10 × 0.01745
                    // is about 0.17 units per pixel of drag.
                    float yPos = delta * rotSpeed * Mathf.Deg2Rad;
                    transform.position += new Vector3(0, yPos, 0);
                    uICanvasController.LimitCameraEnvironment();
                    userGuide.CloseCameraElevation();
                    userGuide.ClosePreviewCameraElevation();
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 delta = Input.GetTouch(0).deltaPosition;
                    float y = delta.x * rotSpeed * Mathf.Deg2Rad;
                    float x = delta.y * rotSpeed * Mathf.Deg2Rad;

                    // Vertical drag lowers the pitch and horizontal drag adds to the yaw, and the
                    // roll is reset to zero every time.
                    transform.rotation = Quaternion.Euler(transform.eulerAngles.x - x, transform.eulerAngles.y + y, 0);

                    userGuide.CloseCameraRotate();
                    userGuide.ClosePreviewCameraRotate();
                }
            }
        }

        /*Three touch - Zoom or FieldOfView; */
        if (CountTouches == 3)
        {
            if (IsPointerOverRoom(0) && IsPointerOverRoom(1) && IsPointerOverRoom(2))
            {
                Touch touch1 = Input.GetTouch(1), touch2 = Input.GetTouch(2);

                Vector2 touch1Before = touch1.position - touch1.deltaPosition;
                Vector2 touch2Before = touch2.position - touch2.deltaPosition;

                // find the magnitude of the vector (the distance) between the touches in each frame.
                float oldMag = (touch1Before - touch2Before).magnitude;
                float newMag = (touch1.position - touch2.position).magnitude;
                // Fingers moving closer give a positive diffMag. For example, going from 300 px to
                // 200 px apart gives 100, and at zoomSpeed 0.1 that adds 10 degrees of field of
                // view (clamped to 20–70) or 5 to the orthographic size (kept at least 0.1).
                float diffMag = oldMag - newMag;

                if (Camera.main.orthographic != true)
                {
                    Camera.main.fieldOfView += diffMag * zoomSpeed;
                    Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView, 20, 70);
                }
                else
                {
                    Camera.main.orthographicSize += diffMag * zoomSpeed / 2f;
                    Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize, 0.1f);

                }

                userGuide.CloseCameraZoom();
                userGuide.ClosePreviewCameraZoom();
            }
        }
    }

    /// <summary>
    /// The button handlers first close the 2D/3D guide hints. ThreeDView and TwoDView can also be
    /// called directly, which skips the guide.
    /// </summary>
    public void ButtonClickThreeDView()
    {
        FindObjectOfType<UserGuide>().CloseView2D3D();
        FindObjectOfType<UserGuide>().ClosePreview2D3D();
        ThreeDView();
    }

    /// <summary>
    /// Returns to perspective mode with rotation gestures enabled, resets the camera and calls
    /// HideWallWithOutline(false). isViewDesign decides which pair of toggle buttons is switched.
    /// </summary>
    public void ThreeDView()
    {
        isCameraRotation = true;
        Camera.main.orthographic = false;
        uICanvasController.CameraReset();
        FindObjectOfType<HideWalls>().HideWallWithOutline(false);
        if (uICanvasController.isViewDesign)
        {
            viewTwoD.SetActive(true);
            viewThreeD.SetActive(false);
        }
        else
        {
            twoD.SetActive(true);
            threeD.SetActive(false);
        }
    }
    
    public void ButtonClickTwoDView()
    {
        FindObjectOfType<UserGuide>().CloseView2D3D();
        FindObjectOfType<UserGuide>().ClosePreview2D3D();
        TwoDView();
    }

    /// <summary>
    /// Switches to an orthographic view with a pitch of 90 degrees, looking straight down. The
    /// current yaw is kept, so the pan sectors in Update still match the screen, and two-finger
    /// gestures are turned off.
    /// </summary>
    public void TwoDView()
    {
        isCameraRotation = false;
        Camera.main.orthographic = true;
        transform.rotation = Quaternion.Euler(90f, transform.eulerAngles.y, 0);
        uICanvasController.CameraReset();
        FindObjectOfType<HideWalls>().HideWallWithOutline(true);
        if (uICanvasController.isViewDesign)
        {
            viewTwoD.SetActive(false);
            viewThreeD.SetActive(true);
        }
        else
        {
            twoD.SetActive(false);
            threeD.SetActive(true);
        }
    }
}
