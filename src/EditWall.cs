/*
 * Drives the wall-editing mode: while it is on, touches either sample a color from the screen or
 * drag a paint swatch onto a wall, floor or ceiling. OpenEditWallOptions turns the mode on and
 * CloseEditWallOptions turns it off. Between those calls, the picker, copy and camera buttons
 * choose where the swatch's color or image comes from. The Copy image is the shared source of
 * paint: a null sprite means its color is applied, and otherwise ApplyImage applies the image. The
 * CopyColor flag arms color sampling; ColorCopy sets it, most other actions clear it, and Update
 * consumes it on the next single-touch tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EditWall : MonoBehaviour
{
    public Text showMessage;
    public GameObject roomObjects,editOptions,PickerGameObject,dragpanel,Copy,bucket;
    public GameObject colorPanelIcon,copyIcon,cameraIcon,okIcon;
    [HideInInspector]
    public bool isEditWall = false;
    /// <summary>
    /// While true, the next single-finger touch that begins over the room starts GetColor.
    /// </summary>
    bool CopyColor = false;
    ApplyColor applyColor;
    ApplyImage applyImage;
    UICanvasController uICanvasController;
    vc3ColorPicker Picker;

    private void Start() {
        applyColor = FindObjectOfType<ApplyColor>();
        applyImage = FindObjectOfType<ApplyImage>();
        uICanvasController = FindObjectOfType<UICanvasController>();
        Picker = PickerGameObject.GetComponent<vc3ColorPicker>();
    }

    /// <summary>
    /// Raycasts every event-system raycaster at the first touch and inspects only the hit at index
    /// layerCount. With fewer hits than that it returns false; otherwise it returns true unless
    /// that hit is on layer 5. Update passes 0 to test the topmost hit, and ApplyPaint passes 2 to
    /// test the third hit, skipping the two topmost.
    /// </summary>
    private bool IsPointerOverRoom(int layerCount) 
    {
        bool isover = false;
        var currentPos = Input.GetTouch(0).position;
        PointerEventData eventPosition = new PointerEventData(EventSystem.current);
        eventPosition.position = new Vector2(currentPos.x, currentPos.y);
        List<RaycastResult> cast = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventPosition, cast);
        if(cast.Count > layerCount)
            isover = (cast[layerCount].gameObject.layer == 5) ? false : true;
        return isover;
    }

    void Update()
    {
        // Sampling requires edit mode, exactly one finger, the touch's first frame and an armed
        // CopyColor. CopyColor is cleared before the coroutine starts, so a second tap during its
        // one-second wait does not start another capture.
        if (isEditWall && Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began && CopyColor ) {
                if (IsPointerOverRoom(0)) {
                    CopyColor = false;
                    FindObjectOfType<UserGuide>().CloseCopy();
                    StartCoroutine(GetColor(Input.GetTouch(0).position));
                }
            }
        }
    }

    /// <summary>
    /// Turns off the OutLine on every child from index 1 up, leaving child 0 untouched, then turns
    /// on the one found by name anywhere in the scene. Passing null, as ApplyPaint does and as Drag
    /// does when nothing is hit, leaves every outline off.
    /// </summary>
    void HighlighterEnable(string wallName) {
        Transform room = gameObject.transform;
        for (int i = 1; i < room.childCount; ++i) {
            room.GetChild(i).GetComponent<cakeslice.OutLine>().enabled = false;
        }
        if(wallName != null)
            GameObject.Find(wallName).GetComponent<cakeslice.OutLine>().enabled = true;
    }

    /// <summary>
    /// Enters edit mode: all three source buttons are enabled, the 3D view is selected, every
    /// ObjectController under roomObjects is disabled, and isEditWall is set so Update starts
    /// reacting to touches.
    /// </summary>
    public void OpenEditWallOptions() {
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = true;
        cameraIcon.GetComponent<Button>().interactable = true;
        editOptions.SetActive(true);
        FindObjectOfType<CameraController>().ThreeDView();
        objectControllerEnable(false);
        isEditWall = true;
        uICanvasController.loadUnity = false;
        uICanvasController.seconds = 0;
    }
    /// <summary>
    /// The guide steps close on every call, but the rest runs only while the options panel is
    /// active, so a second call leaves the ObjectControllers and uICanvasController untouched.
    /// </summary>
    public void CloseEditWallOptions() {
        FindObjectOfType<UserGuide>().ColorCopy(false);
        FindObjectOfType<UserGuide>().EditWallOptions(false);
        if (editOptions.activeSelf == true) {
            uICanvasController.loadUnity = true;
            editOptions.SetActive(false);
            isEditWall = false;
            CopyColor = false;
            objectControllerEnable(true);
            Picker.HidePicker();
        }
    }
    /// <summary>
    /// Disables the palette button while the picker is open; both callbacks hide the picker and
    /// re-enable it. Only the first callback, which receives a Color, changes the paint: it clears
    /// the sprites on Copy and bucket so that ApplyPaint takes the color path, then tints both.
    /// </summary>
    public void OpenColorPicker() {
        CopyColor = false;
        FindObjectOfType<UserGuide>().ColorCopy(false);
        colorPanelIcon.GetComponent<Button>().interactable = false;
        copyIcon.GetComponent<Button>().interactable = true;
        cameraIcon.GetComponent<Button>().interactable = true;

        FindObjectOfType<UserGuide>().ClosePickColor();
        Picker.PickColor(
            (Color col) =>
            {
                Copy.GetComponent<Image>().sprite = null; //clear images
                bucket.GetComponent<Image>().sprite = null; //clear images
                bucket.GetComponent<Image>().color = col;
                Copy.GetComponent<Image>().color = col;
                FindObjectOfType<UserGuide>().CloseColorPlatteOk();
                Picker.HidePicker();
                colorPanelIcon.GetComponent<Button>().interactable = true;
            },
            () =>
            {
                FindObjectOfType<UserGuide>().CloseColorPlatteOk();
                Picker.HidePicker();
                colorPanelIcon.GetComponent<Button>().interactable = true;
            }
        );
    }

    /// <summary>
    /// Sets the enabled flag of the ObjectController on each direct child of roomObjects;
    /// grandchildren are not visited.
    /// </summary>
    public void objectControllerEnable(bool val) {
        Transform obj = roomObjects.transform;
        if (obj.childCount > 0) {
            foreach (Transform child in obj) {
                child.gameObject.GetComponent<ObjectController>().enabled = val;
            }
        }
    }

    /// <summary>
    /// Shows Loading... and leaves the camera launch to Delay, which opens it after one second;
    /// also disarms color sampling and hides the picker.
    /// </summary>
    public void OpenImagePicker() {
        FindObjectOfType<UserGuide>().ColorCopy(false);
        FindObjectOfType<UserGuide>().ClosePickImage();
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = true;
        showMessage.text = "Loading...";
        StartCoroutine(Delay(1f)); //camera delay
        CopyColor = false; //colorCopy option close
        Picker.HidePicker();
    }

    /// <summary>
    /// Arms sampling and disables only the copy button, so it cannot be pressed again until another
    /// action re-enables it; the sampling itself waits for the next tap handled in Update.
    /// </summary>
    public void ColorCopy() {
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = false;
        cameraIcon.GetComponent<Button>().interactable = true;
        FindObjectOfType<UserGuide>().CloseCopyColor();
        CopyColor = true;
        Picker.HidePicker();
    }
    
    public void BeginDrag() {
        FindObjectOfType<UserGuide>().CloseBucket();
    }

    /// <summary>
    /// Locks all four buttons until ApplyPaint restores them, keeps the drag panel under the first
    /// touch, and outlines whichever surface GetWallName finds under the finger, or none.
    /// </summary>
    public void Drag() {
        colorPanelIcon.GetComponent<Button>().interactable = false;
        copyIcon.GetComponent<Button>().interactable = false;
        cameraIcon.GetComponent<Button>().interactable = false;
        okIcon.GetComponent<Button>().interactable = false;
        CopyColor = false; //colorCopy option close
        dragpanel.transform.position  = Input.GetTouch(0).position;
        HighlighterEnable(GetWallName());
    }

    /// <summary>
    /// Paint is applied only if the hit at index 2 under the touch is not on layer 5. The undo
    /// entry and the current wall materials from SaveDesign are recorded before the change, so undo
    /// returns to the state before painting.
    /// </summary>
    public void ApplyPaint() {
        if (IsPointerOverRoom(2)) {
            FindObjectOfType<UndoActions>().SetUndoStack("EditWall", GetWallName());
            FindObjectOfType<UndoActions>().SetWallMaterials(GetWallName(), FindObjectOfType<SaveDesign>().ReturnWallDatas());
            // A null sprite means the last source was a color from the picker or from sampling;
            // otherwise ApplyImage.ChangeImage is called with only the wall name.
            if (Copy.GetComponent<Image>().sprite == null) {
                Color mycolor = Copy.GetComponent<Image>().color;
                applyColor.ChangeColor(GetWallName(), mycolor);
            }
            else {
                applyImage.ChangeImage(GetWallName());
            }
        }
        // This reset runs whether or not paint was applied: outlines go off, the swatch panel
        // returns to its anchored origin, and all buttons are enabled again.
        HighlighterEnable(null);
        CopyColor = false;
        dragpanel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,0);
        colorPanelIcon.GetComponent<Button>().interactable = true;
        copyIcon.GetComponent<Button>().interactable = true;
        cameraIcon.GetComponent<Button>().interactable = true;
        okIcon.GetComponent<Button>().interactable = true;
        FindObjectOfType<UserGuide>().EditWallOptions(true);
    }
    /// <summary>
    /// Casts a physics ray from the main camera through the first touch and returns the hit
    /// collider's name only when it is one of the six room surfaces; any other collider, or no hit,
    /// gives null.
    /// </summary>
    private string GetWallName() {
        string wall = null;
        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            if(hit.collider.name == "northWall") {
                wall = "northWall";
            } else if(hit.collider.name == "eastWall") {
                wall = "eastWall";
            } else if(hit.collider.name == "southWall") {
                wall = "southWall";
            } else if(hit.collider.name == "westWall") {
                wall = "westWall";
            } else if(hit.collider.name == "floor") {
                wall = "floor";
            } else if(hit.collider.name == "ceiling") {
                wall = "ceiling";
            }
        }
        return wall;
    }
    /// <summary>
    /// Waits delay seconds with the message visible, then opens the camera through ApplyImage and
    /// hides and clears the message.
    /// </summary>
    IEnumerator Delay(float delay) {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        applyImage.OpenCamera();
        showMessage.enabled = false;
        showMessage.text = string.Empty; //clear
    }

    /// <summary>
    /// Averages an 11 by 11 block of screenshot pixels centred on the tap. Touch positions and
    /// GetPixel both count from the bottom-left, so the coordinates map directly. For a tap at
    /// (200.4, 300.6), px is 195 and py is 296, so the block covers x 195 to 205 and y 296 to 306
    /// around (200, 301).
    /// </summary>
    IEnumerator GetColor(Vector2 coordinates) {
        ScreenCapture.CaptureScreenshot("colorCopyTexture.jpg");
        int px = Mathf.RoundToInt(coordinates.x) - 5;
        int py = Mathf.RoundToInt(coordinates.y) -5 ;
        // The screenshot file is not ready as soon as CaptureScreenshot returns, so the coroutine
        // waits a second before looking for it; if the file is still absent, the swatch color is
        // left unchanged.
        yield return new WaitForSeconds(1f);
        string filePath = Application.persistentDataPath + "/colorCopyTexture.jpg";
        if (System.IO.File.Exists(filePath)) {
            var image = FindObjectOfType<LoadTexture>().ReadTexture(filePath);
            yield return image;
            float r = 0,g = 0,b = 0,a = 0;
            for (int i = 0; i<11; ++i) {
                for(int j = 0; j<11; ++j) {
                    r = r + image.GetPixel(px+i,py+j)[0];
                    g = g + image.GetPixel(px+i,py+j)[1];
                    b = b + image.GetPixel(px+i,py+j)[2];
                    a = a + image.GetPixel(px+i,py+j)[3];
                }
            }
            // Each channel sum covers 121 samples, so dividing by 121 gives the mean. Both
            // swatches get this color with their sprites cleared, so ApplyPaint takes the color
            // path.
            Color copyColor = new Color(r/121,g/121, b/121,a/121);
            Copy.GetComponent<Image>().sprite = null; //clear images
            bucket.GetComponent<Image>().sprite = null; //clear images
            bucket.GetComponent<Image>().color = copyColor;
            Copy.GetComponent<Image>().color = copyColor;
            // The sampled texture is destroyed and unused assets are unloaded so that repeated
            // copies do not keep screenshots in memory.
            Destroy(image);
            Resources.UnloadUnusedAssets();
        }
        // Re-arms sampling after every attempt, whether or not the file was found, so the next tap
        // samples again without pressing the copy button.
        CopyColor = true;
    }
}
