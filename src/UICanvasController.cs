/*
 * Drives the room editor's on-screen controls: it opens and closes menus, panels and icons, runs
 * an idle timer that hides the interface after inactivity and a periodic autosave, checks and
 * applies new room dimensions, and keeps the main camera inside a box sized from the room. Most
 * actions first call OpenCloseIcons, which closes every panel and submenu so that at most one is
 * open, and they work with sibling components found through FindObjectOfType. The flag loadUnity
 * is shared state: handlers set it false while a modal panel or list is open, which pauses
 * autosave and the idle timer, and true when editing resumes. Exit flows end either in saving, or
 * in deleting the design's folder and returning to the Android activity.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// isViewDesign selects a read-only view in which the editing icons are hidden and a separate close
/// icon shows. isPreiewDesign marks the editor's preview state, in which the editing buttons are
/// disabled. loadUnity is true while the editor is live.
/// </summary>
public class UICanvasController : MonoBehaviour {
    // hidden local variables

    [HideInInspector]
	public bool
        isViewDesign,
        isPreiewDesign,
        loadUnity;

    /// <summary>
    /// Seconds since the last touch. Update adds to it only while loadUnity is true and neither
    /// list is open, and many handlers reset it to zero.
    /// </summary>
    [HideInInspector]
	public float
        seconds;

	/// <summary>
	/// Names the folder under Application.persistentDataPath that ExitWithoutSave deletes.
	/// </summary>
	[HideInInspector]
	public string
        designID;

    //serialized fields

    public Text
        showMessage,
		lengthValidationText,
		widthValidationText,
		heightValidationText;

	/// <summary>
	/// stopUIInteration is set active to block the rest of the interface while the exit panel is up
	/// or the editor is frozen.
	/// </summary>
	public GameObject
        logo,
        close,
        previewClose,
        closeSubMenu,
        undo,
        view,
        viewSubMenu,
        previewSubMenu,
		preview,
		edit,
        objectList,
        floorDesignList,
        editRoomSubMenu,
        editRoom,
        objectInsert,
        roomDimensionsPanel,
        objectControllerPanel,
		clearRoomObjectConform,
		deleteObjectConform,
		exit,
		saveConformation,
        roomObjects,
        stopUIInteration;

    /// <summary>
    /// Room length, width and height entry fields. Start limits each to two characters and parses
    /// it into the matching float when editing ends.
    /// </summary>
    public InputField
		newLength,
		newWidth,
		newHeight;

    //local variables

    private bool
        isExitPanel = true,
        hideAllIcons = false,
        hideUI = true;

	/// <summary>
	/// NS_Position, EW_Position and FC_Position are the half-extents of the box the camera may move
	/// in along z, x and y; GetLimits and Ok compute them. length, width and height hold the room
	/// size in feet, or -1 when a field was left empty.
	/// </summary>
	private float   
        EW_Position,
        FC_Position,
        NS_Position,
        yRotation,
        length,
        width,
        height;

    private int
        timeDuration;

    /// <summary>
    /// Room size captured by GetNewDimensions as "length,width,height" in invariant culture, read
    /// back by Cancel and handed to the undo stack by Ok.
    /// </summary>
    private string
        undoData;

    /// <summary>
    /// Scratch reference to roomObjects' transform, reused by HighlighterDisable and
    /// ObjectControllerEnable.
    /// </summary>
    Transform
        children;

    // default unity functions

    void Start () {
		// The message text stays hidden until DisplayMessage or a list-loading coroutine shows it.
		showMessage.enabled = false;

		newLength.keyboardType = TouchScreenKeyboardType.NumberPad;
		newWidth.keyboardType = TouchScreenKeyboardType.NumberPad;
		newHeight.keyboardType = TouchScreenKeyboardType.NumberPad;

        // Two characters cap each entry at 99, which covers the largest accepted value of 60.
        newLength.characterLimit = 2;
        newWidth.characterLimit = 2;
        newHeight.characterLimit = 2;

        // Each handler closes its user-guide hint and stores the parsed value. An empty field
        // stores -1, so Ok can report it as missing rather than as too small.
        newLength.onEndEdit.AddListener(delegate
        {
            FindObjectOfType<UserGuide>().CloseEnterLength();

            if (newLength.text.Length > 0)
                length = float.Parse(newLength.text);
            else
                length = -1;
        });

        newWidth.onEndEdit.AddListener(delegate
        {
            FindObjectOfType<UserGuide>().CloseEnterWidth();

            if (newWidth.text.Length > 0)
                width = float.Parse(newWidth.text);
            else
                width = -1;
        });

        newHeight.onEndEdit.AddListener(delegate
        {
            FindObjectOfType<UserGuide>().CloseEnterHeight();

            if (newHeight.text.Length > 0)
                height = float.Parse(newHeight.text);
            else
                height = -1;
        });
    }

    /// <summary>
    /// Takes the room size in feet (userRoomD) and in scene units (roomD: x length, y width, z
    /// height), then sets the camera bounds and start position. It must run before
    /// CameraCurrentPosition, LimitCameraEnvironment or CameraReset use those bounds.
    /// </summary>
    public void GetLimits(Vector3 userRoomD, Vector3 roomD)
	{
		length = userRoomD.x;
		width = userRoomD.y;
		height = userRoomD.z;

		// fieldOfView * PI / 360 is half the vertical field of view in radians, so (height + 8)
		// divided by its tangent is the distance at which that height fills the view. Example: a
		// field of view of 60 gives tan 30° ≈ 0.577; with roomD (100, 80, 100) the result is (100
		// + 108 / 0.577 + 8) / 2 ≈ 147.5.
		NS_Position = (roomD.x + ((roomD.z + 8) / Mathf.Tan((Camera.main.fieldOfView * Mathf.PI) / 360)) + 8) / 2;
		EW_Position = (roomD.y + ((roomD.z + 8) / Mathf.Tan((Camera.main.fieldOfView * Mathf.PI) / 360)) + 8) / 2;
		// The vertical bound is half the room height, so the camera may span the full height
		// around y = 0.
		FC_Position = roomD.z / 2;

		// The camera starts at the negative z limit, centred on x and y.
		Camera.main.transform.position = new Vector3(0, 0, -NS_Position);

    }

    /// <summary>
    /// Returns true only when the camera is strictly inside the bounds with a 0.1 margin on every
    /// side. A position on a limit, or within 0.1 of one, gives false.
    /// </summary>
    public bool CameraCurrentPosition()
    {
        Vector3 currentPosition = Camera.main.transform.position;

        if (currentPosition.x < EW_Position - 0.1f && currentPosition.x > -(EW_Position) + 0.1f &&
            currentPosition.y < FC_Position - 0.1f && currentPosition.y > -FC_Position + 0.1f &&
            currentPosition.z < NS_Position - 0.1f && currentPosition.z > -NS_Position + 0.1f)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Casts the first touch against the EventSystem's raycasters. The caller must check
    /// Input.touchCount &gt; 0 first, because GetTouch(0) needs an active touch.
    /// </summary>
    private bool IsPointerOverRoom()
    {
        PointerEventData eventPosition = new PointerEventData(EventSystem.current);
        eventPosition.position = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventPosition, results);

        // No hit, or a topmost hit that is not on layer 5 (Unity's built-in UI layer), counts as
        // touching the room. Only a touch whose first result is on the UI layer returns false.
        if (results.Count <= 0)
            return true;
        else if (results[0].gameObject.layer == 5)
            return false;
        else
            return true;
    }

    // Update is called once per frame
    void Update()
    {
        // Autosave: the check holds while Time.time rounds to 299, 599, 899 and so on, a
        // one-second window every 300 seconds. It is skipped in the read-only view and while the
        // editor is paused.
        if (Mathf.RoundToInt(Time.time) % 300 == 299 && !isViewDesign)
        {
            if (loadUnity)
            {
                FindObjectOfType<SaveDesign>().AutoSaveRoom();
                showMessage.text = "Design saved automatically!";
                StartCoroutine(DisplayMessage(2));
            }
        }

        // Escape toggles the exit panel, and isExitPanel remembers which way the next press goes.
        // The key is ignored while the save confirmation is up, so that panel keeps control.
        if (Input.GetKeyUp(KeyCode.Escape) && !saveConformation.activeSelf)
        {
            exit.SetActive(isExitPanel);
            // Opening the panel pauses the editor; closing it resumes the editor.
            loadUnity = !isExitPanel;

            if (isExitPanel)
            {
                FindObjectOfType<UserGuide>().UserGuideCanvas(false);
                seconds = 0;

                if (!isViewDesign)
                    OpenCloseIcons("empty");
            }

            // In the read-only view only the blocker is toggled. In the editor, StopEverything
            // also closes panels when the exit panel opens, and re-enables object controllers when
            // it closes.
            if (isViewDesign)
                stopUIInteration.SetActive(isExitPanel);
            else
                StopEverything(!isExitPanel);

            isExitPanel = !isExitPanel;
        }

        // Idle timer: timeDuration is the whole seconds modulo 60, so 75.3 seconds gives 75 % 60 =
        // 15. Nothing counts while a list is open or loadUnity is false.
        if (loadUnity && !objectList.activeSelf && !floorDesignList.activeSelf)
        {
            seconds += Time.deltaTime;
            timeDuration = (int)seconds % 60;
        }

        // Any touch resets the timer and, if the interface is hidden, brings it back. hideUI is
        // true while the icons are shown and false once they have been auto-hidden.
        if (Input.touchCount > 0)
        {
            if (!hideUI)
            {
                hideUI = true;
                AutoHideUI();
            }

            seconds = 0f;
        }

        // After 15 idle seconds the icons are hidden once. hideUI turns false, so this does not
        // repeat until a touch shows the icons again.
        if (timeDuration == 15 && hideUI)
        {
            hideUI = false;
            AutoHideUI();
        }

        // A touch on the room rather than on the UI closes any open submenu, clears its user-guide
        // hint and re-enables the button that opened it. The preview submenu is also opened from
        // the view button, so view is the button re-enabled there.
        if (Input.touchCount > 0 && IsPointerOverRoom())
        {
            if (closeSubMenu.activeSelf)
            {
                closeSubMenu.SetActive(false);
                FindObjectOfType<UserGuide>().CloseSubMenu(false);
                close.GetComponent<Button>().interactable = true;
            }

            if (viewSubMenu.activeSelf)
            {
                viewSubMenu.SetActive(false);
                FindObjectOfType<UserGuide>().ViewSubMenu(false);
                view.GetComponent<Button>().interactable = true;
            }

            if (previewSubMenu.activeSelf)
            {
                previewSubMenu.SetActive(false);
                FindObjectOfType<UserGuide>().PreviewSubMenu(false);
                view.GetComponent<Button>().interactable = true;
            }

            if (editRoomSubMenu.activeSelf)
            {
                editRoomSubMenu.SetActive(false);
                FindObjectOfType<UserGuide>().EditRoomSubMenu(false);
                editRoom.GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Shows showMessage for delay seconds; callers set its text first.
    /// </summary>
    IEnumerator DisplayMessage(float delay)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        showMessage.enabled = false;
    }

    /// <summary>
    /// Opens the exit panel directly, like a first Escape press. isExitPanel is set false so that
    /// the next Escape closes the panel through Update.
    /// </summary>
    public void Exit()
    {
        exit.SetActive(true);
        loadUnity = false;

        if (isViewDesign)
        {
            FindObjectOfType<UserGuide>().ClosePreviewRoom();
            stopUIInteration.SetActive(true);
        }
        else
        {
            FindObjectOfType<UserGuide>().CloseExit();
            StopEverything(false);
            OpenCloseIcons("empty");
        }

        seconds = 0f;
        isExitPanel = false;
    }

    /// <summary>
    /// Confirms the exit. Child 1 of the exit panel is made non-interactable and its label dimmed
    /// to half alpha before the panel hides.
    /// </summary>
    public void Yes()
    {
        exit.transform.GetChild(1).GetComponent<Button>().interactable = false;
        exit.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
        exit.SetActive(false);

        // A saved design leaves at once by calling goBack on the current Android activity through
        // UnityPlayer. Otherwise the save confirmation panel is shown.
        if (FindObjectOfType<SaveDesign>().isSaved)
        {
            /*For ANDROID*/
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("goBack");
        }
        else
            saveConformation.SetActive(true);
    }

    /// <summary>
    /// Closes the exit panel and reverses what Exit or the first Escape press did. It does nothing
    /// if the panel is not showing.
    /// </summary>
    public void No()
    {
        if (exit.activeSelf)
        {
            exit.SetActive(false);
            
            //Reset the camera postion and canvas

            if (isViewDesign)
                stopUIInteration.SetActive(false);
            else
                StopEverything(true);

            isExitPanel = true;
            loadUnity = true;
        }
    }

    /// <summary>
    /// Child 1 of the save confirmation is disabled and dimmed, as in Yes. isExitAction is set on
    /// SaveDesign before SaveRoom, so the flag is in place when the save runs.
    /// </summary>
    public void ExitWithSave()
    {
        saveConformation.transform.GetChild(1).GetComponent<Button>().interactable = false;
        saveConformation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
        saveConformation.SetActive(false);

        FindObjectOfType<SaveDesign>().isExitAction = true;
        FindObjectOfType<SaveDesign>().SaveRoom();
    }

    /// <summary>
    /// Discards the design by deleting its folder under persistentDataPath, then returns to the
    /// Android activity.
    /// </summary>
    public void ExitWithoutSave()
    {
        string folderPath = Application.persistentDataPath + "/" + designID;
        if (Directory.Exists(folderPath))
        {
            var files = Directory.GetFiles(folderPath);

            if (files.Length > 0)
            {
                // Files are deleted first because Directory.Delete without the recursive flag
                // needs an empty folder.
                foreach (var fname in files)
                {
                    File.Delete(fname);
                }
            }

            Directory.Delete(folderPath);
        }

        // Here child 2 of the confirmation panel is the button that is disabled and dimmed.
        saveConformation.transform.GetChild(2).GetComponent<Button>().interactable = false;
        saveConformation.transform.GetChild(2).gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
        saveConformation.SetActive(false);

        /*For ANDROID*/
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("goBack");
    }

    /// <summary>
    /// val false freezes the editor: it closes wall options, both lists, the dimension panel and
    /// both confirmation panels, clears the selected object and highlights, and pauses the timer.
    /// val true only lifts the blocker and re-enables object controllers; callers set loadUnity
    /// themselves.
    /// </summary>
    private void StopEverything(bool val)
    {
        if (!val)
        {
            FindObjectOfType<EditWall>().CloseEditWallOptions();
            DeactiveFloorDesignList();
            DeactiveObjectList();
            roomDimensionsPanel.SetActive(false);
            clearRoomObjectConform.SetActive(false);
            deleteObjectConform.SetActive(false);
			FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails(true, null, Vector3.zero, null);
            HighlighterDisable();

            loadUnity = val;
            seconds = 0f;
        }

        stopUIInteration.SetActive(!val);
        // Object controllers come back only when unfreezing outside preview mode, so preview stays
        // non-editable.
        ObjectControllerEnable(val && !isPreiewDesign);
    }

    /// <summary>
    /// Turns off the highlight on each direct child of roomObjects. Every child is expected to
    /// carry an ObjectController; otherwise GetComponent returns null and the call throws.
    /// </summary>
    public void HighlighterDisable()
    {
        children = roomObjects.transform;

        if (children.childCount > 0)
            foreach (Transform child in children)
                child.gameObject.GetComponent<ObjectController>().HighlighterEnable(false);
    }

    /// <summary>
    /// Enables or disables the ObjectController on each direct child of roomObjects. This switches
    /// object editing on and off across modes and panels.
    /// </summary>
    public void ObjectControllerEnable(bool val)
    {
        children = roomObjects.transform;

        if (children.childCount > 0)
            foreach (Transform child in children)
                child.gameObject.GetComponent<ObjectController>().enabled = val;
    }

    /// <summary>
    /// Opens the room dimensions panel. The current size is saved first, so Cancel can restore it
    /// and Ok can push it to the undo stack.
    /// </summary>
    public void GetNewDimensions()
	{
        FindObjectOfType<UserGuide>().CloseNewDimension();
		
		// Invariant culture keeps the decimal separator a dot, so the comma separator stays
		// unambiguous. Cancel parses with the same culture.
		undoData = length.ToString(CultureInfo.InvariantCulture) + "," + width.ToString(CultureInfo.InvariantCulture) + "," + height.ToString(CultureInfo.InvariantCulture);

		// The fields start from the current size.
		newLength.text = length.ToString();
		newWidth.text = width.ToString();
		newHeight.text = height.ToString();

        OpenCloseIcons("empty");
        FindObjectOfType<EditWall>().CloseEditWallOptions();
		FindObjectOfType<DownloadAssetObject>().No();
		FindObjectOfType<ObjectControllerFunctions>().No();
        FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails(true, null, Vector3.zero, null);
        DeactiveObjectList();
        DeactiveFloorDesignList();
        HighlighterDisable();
        // Everything else is closed, and objects stay non-editable while the panel is open.
        ObjectControllerEnable(false);

        roomDimensionsPanel.SetActive(true);
        // Undo stays disabled until Ok or Cancel recomputes its state from UndoActions.
        undo.GetComponent<Button>().interactable = false;

        loadUnity = false;
        seconds = 0;

        FindObjectOfType<UserGuide>().RoomDimension(true);
    }

    public void Ok()
    {
        FindObjectOfType<UserGuide>().CloseRoomDimensionOk();
        FindObjectOfType<UserGuide>().RoomDimension(false);

        // Accepted ranges are 6–60 ft for length and width and 8–25 ft for height. The -1 stored
        // for an empty field fails them.
        if (length >= 6 && width >= 6 && height >= 8 && length <= 60 && width <= 60 && height <= 25)
        {
            loadUnity = true;

            //Adding data to undo actions list
            FindObjectOfType<UndoActions>().SetUndoStack("RoomResize", undoData);

            GetDatas getDatas = FindObjectOfType<GetDatas>();

            // Area is in square feet: 12 by 10 gives "Area: 120 sq ft".
            getDatas.area.text = "Area: " + (length * width) + " sq ft";

            lengthValidationText.text = string.Empty;
			widthValidationText.text = string.Empty;
			heightValidationText.text = string.Empty;

			// Scene units are ten per foot. Example: 12 × 10 × 9 ft becomes roomD (120, 100, 90),
			// and the camera bounds are recomputed with the same formula as in GetLimits.
			float userHeight = 10 * height;
			float userLength = 10 * length;
			float userWidth = 10 * width;

			NS_Position = (userLength + ((userHeight + 8) / Mathf.Tan((Camera.main.fieldOfView * Mathf.PI) / 360)) + 8) / 2;
			EW_Position = (userWidth + ((userHeight + 8) / Mathf.Tan((Camera.main.fieldOfView * Mathf.PI) / 360)) + 8) / 2;
			FC_Position = userHeight / 2;

            Vector3 userRoomD = new Vector3(length, width, height);
            Vector3 roomD = new Vector3(userLength, userWidth, userHeight);

            // The new size goes to the components that build, save and place objects in the room.
            // After that, SaveDesign's isSaved and isCapture flags are cleared.
            FindObjectOfType<DownloadAssetObject>().GetDimensions(roomD);
            FindObjectOfType<CreateDesign>().ResizeRoom(roomD);
            FindObjectOfType<SaveDesign>().GetDimensions(userRoomD, roomD);
            FindObjectOfType<TransformObject>().SliderSetting(userRoomD);

            FindObjectOfType<SaveDesign>().isSaved = false;
            FindObjectOfType<SaveDesign>().isCapture = false;

            ObjectControllerEnable(true);
            roomDimensionsPanel.SetActive(false);

            //Enable or disable the undo button
            undo.GetComponent<Button>().interactable = FindObjectOfType<UndoActions>().UndoButtonInteractable();
        }
        else
        {
			// Each field is checked on its own, so all three messages can show together. The -1
			// test comes first; otherwise an empty length would fall into the < 6 branch and read
			// as too small.
			if (length == -1)
				lengthValidationText.text = "Enter the value of length.";
			else if (length < 6)
				lengthValidationText.text = "Minimum value of length is 6 feet.";
			else if (length > 60)
				lengthValidationText.text = "Maximum value of length is 60 feet.";
			else
				lengthValidationText.text = string.Empty;

			if (width == -1)
				widthValidationText.text = "Enter the value of width.";
			else if (width < 6)
				widthValidationText.text = "Minimum value of width is 6 feet.";
			else if (width > 60)
				widthValidationText.text = "Maximum value of width is 60 feet.";
			else
				widthValidationText.text = string.Empty;

			if (height == -1)
				heightValidationText.text = "Enter the value of height.";
			else if (height < 8)
				heightValidationText.text = "Minimum value of height is 8 feet.";
			else if (height > 25)
				heightValidationText.text = "Maximum value of height is 25 feet.";
			else
				heightValidationText.text = string.Empty;
        }
    }

    /// <summary>
    /// Closes the dimensions panel without applying and restores length, width and height from
    /// undoData. The activeSelf guard means the calls from OpenCloseIcons and HideAllIcons have no
    /// effect when the panel is closed.
    /// </summary>
    public void Cancel()
	{
        if (roomDimensionsPanel.activeSelf)
		{
            FindObjectOfType<UserGuide>().RoomDimension(false);

			loadUnity = true;
			ObjectControllerEnable(true);
			roomDimensionsPanel.SetActive(false);
            undo.GetComponent<Button>().interactable = FindObjectOfType<UndoActions>().UndoButtonInteractable();
			lengthValidationText.text = string.Empty;
			widthValidationText.text = string.Empty;
			heightValidationText.text = string.Empty;

            // undoData was written by GetNewDimensions, which opens this panel.
            length = float.Parse(undoData.Split(',')[0], CultureInfo.InvariantCulture);
            width = float.Parse(undoData.Split(',')[1], CultureInfo.InvariantCulture);
            height = float.Parse(undoData.Split(',')[2], CultureInfo.InvariantCulture);
        }
    }

    public void ButtonClickEditMode()
    {
        FindObjectOfType<UserGuide>().ViewSubMenu(false);
        EditMode();
    }

    /// <summary>
    /// isPreiewDesign is cleared before OpenCloseIcons, so that call re-enables the close and edit
    /// room buttons. Preview and edit are a swap pair, and only one of them is visible at a time.
    /// </summary>
    public void EditMode()
    {
        isPreiewDesign = false;

        OpenCloseIcons("empty");
        undo.GetComponent<Button>().interactable = FindObjectOfType<UndoActions>().UndoButtonInteractable();
		objectInsert.GetComponent<Button>().interactable = true;

        ObjectControllerEnable(true);
        preview.SetActive(true);
        edit.SetActive(false);
    }

    public void ButtonClickPreviewMode()
    {
        FindObjectOfType<UserGuide>().ClosePreviewEditMode();
        PreviewMode();
    }

    /// <summary>
    /// Setting isPreiewDesign first makes OpenCloseIcons leave close and edit room alone. Those
    /// buttons and the other editing buttons are then disabled explicitly.
    /// </summary>
    public void PreviewMode()
    {
        isPreiewDesign = true;

        OpenCloseIcons("empty");
        ObjectControllerEnable(false);
        close.GetComponent<Button>().interactable = false;
        undo.GetComponent<Button>().interactable = false;
        editRoom.GetComponent<Button>().interactable = false;
        objectInsert.GetComponent<Button>().interactable = false;
        preview.SetActive(false);
        edit.SetActive(true);
    }

    /// <summary>
    /// Read-only view: isViewDesign is set before HideMainIcons, so that call shows previewClose
    /// and keeps view visible while it hides the editing icons.
    /// </summary>
    public void ViewDesign()
	{
		isViewDesign = true;

		logo.GetComponent<Button>().enabled = false;
		HideMainIcons(false);
        ObjectControllerEnable(false);
	}

    /// <summary>
    /// Toggles a clean view; ThreeDView runs on both paths. Hiding closes every panel, pauses the
    /// editor and animates the camera. Showing resumes the editor and reapplies preview or edit
    /// mode.
    /// </summary>
    public void HideAllIcons()
    {
        FindObjectOfType<CameraController>().ThreeDView();

        if (!hideAllIcons)
        {
            FindObjectOfType<EditWall>().CloseEditWallOptions();
            FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails(true, null, Vector3.zero, null);

            FindObjectOfType<DownloadAssetObject>().No();
            FindObjectOfType<ObjectControllerFunctions>().No();
            DeactiveObjectList();
            DeactiveFloorDesignList();
            Cancel();
            HighlighterDisable();
            ObjectControllerEnable(false);

            loadUnity = false;
            seconds = 0;

            StartCoroutine(CameraMoving());
        }
        else
        {
            loadUnity = true;

            if (isPreiewDesign)
                PreviewMode();
            else
                EditMode();
        }

        // hideAllIcons still holds the old value here: false hides the icons and true shows them.
        // The flag flips afterwards.
        HideMainIcons(hideAllIcons);
        hideAllIcons = !hideAllIcons;
    }

	/// <summary>
	/// Moves the camera forward to z = 0 in steps of 2, then pitches it down to 15 degrees in
	/// 1-degree steps, waiting at least a frame per step. The logo button is non-interactable
	/// meanwhile.
	/// </summary>
	IEnumerator CameraMoving()
	{
		logo.GetComponent<Button>().interactable = false;

		// Example: z = -147.5 truncates to -147, and the loop runs 74 times for i = -147, -145, …,
		// -1. That leaves z at 0.5, which the line after the loop snaps to 0.
		int initialPosition = (int)Camera.main.transform.position.z;

		for (int i = initialPosition; i < 0; i += 2)
		{
			yield return new WaitForSeconds(.001f);

			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + 2);


		}

		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);

		// eulerAngles.x lies in 0–360, so from 0 the loop adds 15 degrees. A start at or above 15,
		// including an upward tilt reported near 360, skips the loop.
		int initialRotation = (int)Camera.main.transform.eulerAngles.x;

		for (int i = initialRotation; i < 15; i += 1)
		{
			yield return new WaitForSeconds(.001f);

			Camera.main.transform.rotation = Quaternion.Euler(Camera.main.transform.eulerAngles.x + 1, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
		}

		logo.GetComponent<Button>().interactable = true;
	}

    /// <summary>
    /// Shows the editing icons and user guide when hideUI is true and hides them when it is false;
    /// it does nothing in the read-only view. Showing reapplies the current mode so that button
    /// states match it.
    /// </summary>
    private void AutoHideUI()
    {
        if (!isViewDesign)
        {
            if (hideUI)
            {
                if (isPreiewDesign)
                    PreviewMode();
                else
                    EditMode();
            }

            logo.GetComponent<Button>().enabled = hideUI;
            OpenCloseIcons("empty");
            HideMainIcons(hideUI);
            FindObjectOfType<UserGuide>().UserGuideCanvas(hideUI);
        }
    }

    // SEPARATE FUNCTIONS

    private void HideMainIcons(bool val) {
        // val true shows the editing icons. previewClose appears only when the icons are hidden in
        // the read-only view, and view stays visible in that mode.
        close.SetActive(val);
        previewClose.SetActive(!val && isViewDesign);
        undo.SetActive(val);
        view.SetActive(val || isViewDesign);
        editRoom.SetActive(val);
		objectInsert.SetActive(val);
    }

    /// <summary>
    /// The list opens after a one-second delay behind a loading message. The insert button is
    /// disabled meanwhile, and OpenObjectList re-enables it.
    /// </summary>
    public void ActiveObjectList()
    {
        FindObjectOfType<UserGuide>().UserGuideCanvas(false);

        showMessage.text = "Loading room objects please wait...";
		loadUnity = false;
        seconds = 0;

        objectInsert.GetComponent<Button>().interactable = false;
        StartCoroutine(OpenObjectList(1));
    }

    public void DeactiveObjectList()
    {
        if (objectList.activeSelf)
        {
            FindObjectOfType<UserGuide>().InsertObjectList(false);

            // The editor resumes only if objectControllerPanel is not showing.
            if (!objectControllerPanel.activeSelf)
                loadUnity = true;

            // The category scrollbar is reset to value 1, and the camera returns from the 2D view
            // that OpenObjectList switched to.
            FindObjectOfType<ListController>().categoryScroll.GetComponent<Scrollbar>().value = 1;
            objectList.SetActive(false);

            FindObjectOfType<CameraController>().ThreeDView();
        }
    }

    IEnumerator OpenObjectList(float delay)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        showMessage.enabled = false;

        objectList.SetActive(true);
        FindObjectOfType<UserGuide>().UserGuideCanvas(true);
        FindObjectOfType<UserGuide>().CloseInsertObjects();

        // The object list is shown with the 2D camera view.
        FindObjectOfType<CameraController>().TwoDView();

        objectInsert.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Unlike the object list, the floor design list turns object controllers off while it is open;
    /// DeactiveFloorDesignList turns them back on.
    /// </summary>
    public void ActiveFloorDesignList()
	{
        FindObjectOfType<UserGuide>().UserGuideCanvas(false);

        showMessage.text = "Loading floor designs. please wait...";
        OpenCloseIcons("empty");
        ObjectControllerEnable(false);
		loadUnity = false;
        seconds = 0;

        StartCoroutine(OpenFloorDesignList(1));
    }

    public void DeactiveFloorDesignList()
	{
        if (floorDesignList.activeSelf)
        {
            FindObjectOfType<UserGuide>().FloorDesignList(false);

            loadUnity = true;
            FindObjectOfType<FloorDesignListController>().categoryScroll.GetComponent<Scrollbar>().value = 1;
            floorDesignList.SetActive(false);
            ObjectControllerEnable(true);
        }
    }

    IEnumerator OpenFloorDesignList(float delay)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delay);
        showMessage.enabled = false;

        floorDesignList.SetActive(true);
        FindObjectOfType<UserGuide>().UserGuideCanvas(true);
        FindObjectOfType<UserGuide>().CloseFloorDesign();
    }

    /// <summary>
    /// The guide hint is chosen before CameraReset runs, because CameraReset closes the submenus
    /// and would make both checks false.
    /// </summary>
    public void ButtonClickCameraReset()
    {
        if (viewSubMenu.activeSelf)
            FindObjectOfType<UserGuide>().CloseEditCameraReset();

        if (previewSubMenu.activeSelf)
            FindObjectOfType<UserGuide>().ClosePreviewCameraReset();

        CameraReset();
    }

    /// <summary>
    /// Closes any view submenu, then resets the camera according to its projection.
    /// </summary>
    public void CameraReset()
    {
        if (viewSubMenu.activeSelf)
        {
            viewSubMenu.SetActive(false);
            view.GetComponent<Button>().interactable = true;
        }

        if (previewSubMenu.activeSelf)
        {
            previewSubMenu.SetActive(false);
            view.GetComponent<Button>().interactable = true;
        }


        if (Camera.main.orthographic)
        {
            // rotation.x is the quaternion's x component, not an angle; the reset applies whenever
            // it is not exactly 0.
            if (Camera.main.transform.rotation.x != 0)
            {
                Vector3 floorScale = GameObject.Find("floor").transform.localScale;
                Vector3 wallScale = GameObject.Find("tragetNorthWall").transform.localScale;

                // The orthographic reset looks straight down from one unit above half the wall
                // height, with the view size set to half the larger floor scale plus a margin of
                // 10 or 20. Objects named floor and tragetNorthWall must exist, or Find returns
                // null.
                Camera.main.transform.position = new Vector3(0, (wallScale.y / 2) + 1, 0);
                Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);

                if (floorScale.x > floorScale.y)
                    Camera.main.orthographicSize = floorScale.x / 2 + 10;
                else
                    Camera.main.orthographicSize = floorScale.y / 2 + 20;
            }
        }
        else
        {
            // The perspective reset returns to the start position from GetLimits with a 55-degree
            // field of view; Clamp(55, 20, 70) always gives 55.
            Camera.main.transform.position = new Vector3(0, 0, -NS_Position);
            Camera.main.transform.rotation = Quaternion.Euler(0, 0, 0);
            Camera.main.fieldOfView = Mathf.Clamp(55, 20, 70);
        }
    }

    /// <summary>
    /// Clamps the camera into the bounds one axis at a time, re-reading the position after each
    /// step so later axes keep earlier corrections. X clamps to exactly ±EW_Position. Y may reach
    /// FC_Position + 0.9 at the top and -FC_Position + 0.1 at the bottom. Z stops 0.1 inside
    /// ±NS_Position. Example: with FC_Position 45, y = 50 becomes 45.9.
    /// </summary>
    public void LimitCameraEnvironment()
    {
        Vector3 currentPosition = Camera.main.transform.position;

        if (currentPosition.x >= EW_Position)
            Camera.main.transform.position = new Vector3(EW_Position, currentPosition.y, currentPosition.z);
        else if (currentPosition.x <= -EW_Position)
            Camera.main.transform.position = new Vector3(-EW_Position, currentPosition.y, currentPosition.z);
        currentPosition = Camera.main.transform.position;

        if (currentPosition.y >= FC_Position + 1)
            Camera.main.transform.position = new Vector3(currentPosition.x, FC_Position + 1 - .1f, currentPosition.z);
        else if (currentPosition.y <= -FC_Position)
            Camera.main.transform.position = new Vector3(currentPosition.x, -FC_Position + .1f, currentPosition.z);
        currentPosition = Camera.main.transform.position;

        if (currentPosition.z >= NS_Position)
            Camera.main.transform.position = new Vector3(currentPosition.x, currentPosition.y, NS_Position - .1f);
        else if (currentPosition.z <= -NS_Position)
            Camera.main.transform.position = new Vector3(currentPosition.x, currentPosition.y, -NS_Position + .1f);
    }

	/// <summary>
	/// Resets the interface, then opens the panel named by iconName: "close", "view", "editRoom",
	/// "editWalls" or "insertObject". "empty", or any other name, only resets. Resetting first
	/// keeps at most one submenu or list open.
	/// </summary>
	public void OpenCloseIcons(string iconName)
	{
        FindObjectOfType<EditWall>().CloseEditWallOptions();
        FindObjectOfType<DownloadAssetObject>().No();
        FindObjectOfType<ObjectControllerFunctions>().No();
        DeactiveObjectList();
        DeactiveFloorDesignList();
        Cancel();


		closeSubMenu.SetActive(false);
		viewSubMenu.SetActive(false);
        previewSubMenu.SetActive(false);
		editRoomSubMenu.SetActive(false);
        FindObjectOfType<UserGuide>().CloseSubMenu(false);
        FindObjectOfType<UserGuide>().EditRoomSubMenu(false);
        FindObjectOfType<UserGuide>().ViewSubMenu(false);

        // The view menu keeps the current selection, checked through CheckObjectIsSelect. Every
        // other name clears the selection and highlights.
        if (iconName == "view")
			FindObjectOfType<ObjectControllerFunctions>().CheckObjectIsSelect();
		else
		{
			FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails(true, null, Vector3.zero, null);
        	HighlighterDisable();
		}

        // In preview mode, close and edit room stay disabled.
        if (!isPreiewDesign)
        {
            close.GetComponent<Button>().interactable = true;
            editRoom.GetComponent<Button>().interactable = true;
        }

        view.GetComponent<Button>().interactable = true;

		switch (iconName)
		{
			case "close":
				closeSubMenu.SetActive(true);
                FindObjectOfType<UserGuide>().CloseEditClose();
				close.GetComponent<Button>().interactable = false;
				break;
			case "view":
                // The read-only view uses its own submenu; both submenus are opened from the view
                // button.
                if (isViewDesign)
                {
                    FindObjectOfType<UserGuide>().ClosePreviewView();
                    previewSubMenu.SetActive(true);
                }
                else
                {
                    FindObjectOfType<UserGuide>().CloseEditView();
                    viewSubMenu.SetActive(true);
                }

				view.GetComponent<Button>().interactable = false;
				break;
			case "editRoom":
				editRoomSubMenu.SetActive(true);
                FindObjectOfType<UserGuide>().CloseEditRoom();
                editRoom.GetComponent<Button>().interactable = false;
				break;
			// Edit walls has no submenu here: EditWall opens its own options, and no button is
			// disabled.
			case "editWalls":
				FindObjectOfType<EditWall>().OpenEditWallOptions();
                FindObjectOfType<UserGuide>().CloseEditWall();
				break;
			case "insertObject":
				ActiveObjectList();
                break;
            case "empty":
                break;
        }
	}
}
