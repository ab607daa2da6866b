/*
 * Runs a step-by-step on-screen guide by switching GameObjects on and off, one public field per
 * hint or per panel that groups hints. UserGuideReset puts everything back to a start state: it
 * hides every panel, re-enables every hint inside them, then opens the entry panels for edit or
 * preview mode. Each Close method hides one hint, and many also hide their own panel and open the
 * next one, so chained calls walk the user from panel to panel. Two steps read the PlayerPrefs int
 * "editCount" to decide whether a list panel opens. Four setters move hints through their
 * RectTransform anchoredPosition.
 */
using UnityEngine;

/// <summary>
/// Every field is a scene reference set in the Inspector and is used without a null check, so a
/// call that reaches an unassigned field throws.
/// </summary>
public class UserGuide : MonoBehaviour {

    /// <summary>
    /// Only UserGuideCanvas switches this object; UserGuideReset never touches it.
    /// </summary>
    public GameObject userGuideCanvas;

    /// <summary>
    /// UserGuideReset shows one of these two roots depending on mode but never hides the other, so
    /// hiding is left to EditUserGuide and ViewUserGuide.
    /// </summary>
    public GameObject editUserGuide;
    public GameObject viewUserGuide;

    /// <summary>
    /// Panel holding the four edit-camera hints below it; each Close camera method hides one hint
    /// but leaves this panel open.
    /// </summary>
    public GameObject editCameraControl;
    public GameObject editCameraMove;
    public GameObject editCameraElevation;
    public GameObject editCameraRotate;
    public GameObject editCameraZoom;

    /// <summary>
    /// Hidden by UserGuideReset, shown only by SetCloneSelectObject, and hidden again by every call
    /// to ObjectController.
    /// </summary>
    public GameObject cloneSelectObject;

    /// <summary>
    /// Edit entry panel: edit room, insert objects, close and view each hide it and lead elsewhere,
    /// while undo hides only itself.
    /// </summary>
    public GameObject editMainMenu;
    public GameObject editEditRoom;
    public GameObject editInsertObjects;
    public GameObject editClose;
    public GameObject editView;
    public GameObject undo;

    /// <summary>
    /// Not reset by UserGuideReset, unlike the other panels; only CloseSubMenu, CloseEditClose and
    /// CloseExit change it.
    /// </summary>
    public GameObject closeSubMenu;
    public GameObject closeExit;
    public GameObject save;
    public GameObject screenshot;

    public GameObject viewSubMenu;
    public GameObject cameraReset;
    public GameObject previewEditMode;
    public GameObject view2D3D;

    public GameObject editRoomSubMenu;
    public GameObject clearRoom;
    public GameObject newDimension;
    public GameObject floorDesign;
    public GameObject editWall;

    /// <summary>
    /// Opened only through RoomDimension(true); CloseNewDimension hides the edit-room panel but
    /// does not open this one.
    /// </summary>
    public GameObject roomDimension;
    public GameObject enterLength;
    public GameObject enterWidth;
    public GameObject enterHeight;
    public GameObject roomDimensionOk;

    public GameObject editWallOptions;
    public GameObject bucket;
    public GameObject pickColor;
    public GameObject copyColor;
    public GameObject pickImage;

    /// <summary>
    /// Reached from ClosePickColor and left through CloseColorPlatteOk, which returns to the wall
    /// options panel.
    /// </summary>
    public GameObject colorPalette;
    public GameObject circleSlider;
    public GameObject changeColor;
    public GameObject changeTranference;
    public GameObject colorPaletteOk;

    /// <summary>
    /// Opened by CloseCopyColor; CloseCopy hides only its hint, so the panel stays open until
    /// ColorCopy(false).
    /// </summary>
    public GameObject colorCopy;
    public GameObject copy;

    /// <summary>
    /// Object panel: navigation and transform hints swap it for their own panels, delete just
    /// closes it, and expand brings it back from navigation.
    /// </summary>
    public GameObject objectController;
    public GameObject selectObject;
    public GameObject moveObject;
    public GameObject placeObject;

    public GameObject navigationController;
    public GameObject cloneObject;

    public GameObject transformController;
    public GameObject deleteObject;

    public GameObject objectNavigationController;
    public GameObject expand;
    public GameObject upDown;
    public GameObject frontBack;
    public GameObject leftRight;

    public GameObject objectTransformController;
    public GameObject transformMode;
    public GameObject objectScaleReset;
    public GameObject objectSelectSlider;

    /// <summary>
    /// Opened by CloseInsertObjects; its category submenu starts hidden after a reset.
    /// </summary>
    public GameObject objectList;
    public GameObject objestSelectCategory;
    public GameObject objestSelectCategorySubMenu;
    public GameObject insertObject;
    public GameObject unlockObject;

    /// <summary>
    /// Opened by CloseFloorDesign; its category submenu starts hidden after a reset, like the
    /// object list's.
    /// </summary>
    public GameObject floorDesignList;
    public GameObject floorDesignSelectCategory;
    public GameObject floorDesignSelectCategorySubMenu;
    public GameObject addFloorDesign;
    public GameObject unlockFloorDesign;

    /// <summary>
    /// Preview-mode counterparts of the edit camera, main menu and view panels, shown by
    /// UserGuideReset when editMode is false.
    /// </summary>
    public GameObject previewCameraControl;
    public GameObject previewCameraMove;
    public GameObject previewCameraElevation;
    public GameObject previewCameraRotate;
    public GameObject previewCameraZoom;

    public GameObject previewMainMenu;
    public GameObject previewExit;
    public GameObject previewView;

    public GameObject previewSubMenu;
    public GameObject previewCameraReset;
    public GameObject preview2D3D;

    /// <summary>
    /// Works in three phases, and their order matters: hide the panels, re-enable every hint so
    /// each appears again the next time its panel opens, and only then show the mode's entry
    /// panels. Example: editMode true ends with editCameraControl, editMainMenu and editUserGuide
    /// active and all preview panels hidden.
    /// </summary>
    public void UserGuideReset(bool editMode)
    {
        editCameraControl.SetActive(false);

        editMainMenu.SetActive(false);
        viewSubMenu.SetActive(false);
        editRoomSubMenu.SetActive(false);
        roomDimension.SetActive(false);
        editWallOptions.SetActive(false);
        colorPalette.SetActive(false);
        colorCopy.SetActive(false);
        objectController.SetActive(false);
        objectNavigationController.SetActive(false);
        objectTransformController.SetActive(false);
        objectList.SetActive(false);
        floorDesignList.SetActive(false);

        previewCameraControl.SetActive(false);
        previewMainMenu.SetActive(false);
        previewSubMenu.SetActive(false);

        // Hints are re-enabled while their panel is hidden, so nothing appears on screen until the
        // panel is shown in the last phase.
        editCameraMove.SetActive(true);
        editCameraElevation.SetActive(true);
        editCameraRotate.SetActive(true);
        editCameraZoom.SetActive(true);

        // The one hint here that is switched off instead of on; it appears only after
        // SetCloneSelectObject.
        cloneSelectObject.SetActive(false);


        editEditRoom.SetActive(true);
        editInsertObjects.SetActive(true);
        editClose.SetActive(true);
        editView.SetActive(true);
        undo.SetActive(true);

        closeExit.SetActive(true);
        save.SetActive(true);
        screenshot.SetActive(true);

        cameraReset.SetActive(true);
        previewEditMode.SetActive(true);
        view2D3D.SetActive(true);

        clearRoom.SetActive(true);
        newDimension.SetActive(true);
        floorDesign.SetActive(true);
        editWall.SetActive(true);

        enterLength.SetActive(true);
        enterWidth.SetActive(true);
        enterHeight.SetActive(true);
        roomDimensionOk.SetActive(true);

        bucket.SetActive(true);
        pickColor.SetActive(true);
        copyColor.SetActive(true);
        pickImage.SetActive(true);

        circleSlider.SetActive(true);
        changeColor.SetActive(true);
        changeTranference.SetActive(true);
        colorPaletteOk.SetActive(true);

        copy.SetActive(true);

        selectObject.SetActive(true);
        moveObject.SetActive(true);
        placeObject.SetActive(true);

        navigationController.SetActive(true);
        cloneObject.SetActive(true);

        transformController.SetActive(true);
        deleteObject.SetActive(true);

        expand.SetActive(true);
        upDown.SetActive(true);
        frontBack.SetActive(true);
        leftRight.SetActive(true);

        transformMode.SetActive(true);
        objectScaleReset.SetActive(true);
        objectSelectSlider.SetActive(true);

        // Category submenus stay hidden after a reset and open only through
        // SelectObjectCategorySubMenu or SelectFloorDesignCategorySubMenu.
        objestSelectCategory.SetActive(true);
        objestSelectCategorySubMenu.SetActive(false);
        insertObject.SetActive(true);
        unlockObject.SetActive(true);

        floorDesignSelectCategory.SetActive(true);
        floorDesignSelectCategorySubMenu.SetActive(false);
        addFloorDesign.SetActive(true);
        unlockFloorDesign.SetActive(true);

        previewCameraMove.SetActive(true);
        previewCameraElevation.SetActive(true);
        previewCameraRotate.SetActive(true);
        previewCameraZoom.SetActive(true);

        previewExit.SetActive(true);
        previewView.SetActive(true);

        previewCameraReset.SetActive(true);
        preview2D3D.SetActive(true);

        // This must come last, because editCameraControl, editMainMenu, previewCameraControl and
        // previewMainMenu were switched off in the first phase.
        if (editMode)
        {
            editCameraControl.SetActive(true);
            editMainMenu.SetActive(true);
            editUserGuide.SetActive(true);
        }
        else
        {
            previewCameraControl.SetActive(true);
            previewMainMenu.SetActive(true);
            viewUserGuide.SetActive(true);
        }
    }
    /// <summary>
    /// Its effect lasts only until the next ObjectController call, which hides this hint again.
    /// </summary>
    public void SetCloneSelectObject()
    {
        cloneSelectObject.SetActive(true);
    }

    public void UserGuideCanvas(bool val)
    {
        userGuideCanvas.SetActive(val);
    }

    public void EditUserGuide(bool val)
    {
        editUserGuide.SetActive(val);
    }

    public void ViewUserGuide(bool val)
    {
        viewUserGuide.SetActive(val);
    }

    public void EditCameraController(bool val)
    {
        editCameraControl.SetActive(val);
    }

    /// <summary>
    /// Hides a single camera hint; the camera panel stays open until EditCameraController(false) or
    /// one of the main menu Close methods hides it.
    /// </summary>
    public void CloseCameraMove()
    {
        editCameraMove.SetActive(false);
    }

    public void CloseCameraElevation()
    {
        editCameraElevation.SetActive(false);
    }

    public void CloseCameraRotate()
    {
        editCameraRotate.SetActive(false);
    }

    public void CloseCameraZoom()
    {
        editCameraZoom.SetActive(false);
    }

    public void CloseCloneSelectObject()
    {
        cloneSelectObject.SetActive(false);
    }

    public void EditMainMenu(bool val)
    {
        editMainMenu.SetActive(val);
    }

    /// <summary>
    /// Hides the main menu and the camera panel together, so only the edit-room submenu remains as
    /// the next step.
    /// </summary>
    public void CloseEditRoom()
    {
        editEditRoom.SetActive(false);
        EditMainMenu(false);
        EditCameraController(false);
        EditRoomSubMenu(true);
    }

    /// <summary>
    /// "editCount" defaults to 0 when the key is missing, and this code only reads it. The list
    /// opens only while it is below 2, for example at 0 or 1; at 2 or more, no panel is left open
    /// after this call.
    /// </summary>
    public void CloseInsertObjects()
    {
        editInsertObjects.SetActive(false);
        EditMainMenu(false);
        EditCameraController(false);

        if (PlayerPrefs.GetInt("editCount", 0) < 2)
        {
            InsertObjectList(true);
        }
    }

    /// <summary>
    /// Same hand-over as CloseEditRoom, leading to the close submenu.
    /// </summary>
    public void CloseEditClose()
    {
        editClose.SetActive(false);
        EditMainMenu(false);
        EditCameraController(false);
        CloseSubMenu(true);
    }

    /// <summary>
    /// Same hand-over, leading to the view submenu.
    /// </summary>
    public void CloseEditView()
    {
        editView.SetActive(false);
        EditMainMenu(false);
        EditCameraController(false);
        ViewSubMenu(true);
    }

    public void CloseSubMenu(bool val)
    {
        closeSubMenu.SetActive(val);
    }

    /// <summary>
    /// Hides the whole close submenu, while CloseSave and CloseScreenshot hide only their own hint.
    /// </summary>
    public void CloseExit()
    {
        closeExit.SetActive(false);
        CloseSubMenu(false);
    }

    public void CloseSave()
    {
        save.SetActive(false);
    }

    public void CloseScreenshot()
    {
        screenshot.SetActive(false);
    }

    /// <summary>
    /// Leaves the main menu open, unlike the other main menu entries.
    /// </summary>
    public void CloseUndo()
    {
        undo.SetActive(false);
    }

    public void ViewSubMenu(bool val)
    {
        viewSubMenu.SetActive(val);
    }

    /// <summary>
    /// Each of these view entries hides the whole view submenu; none of them reopens the edit main
    /// menu.
    /// </summary>
    public void CloseEditCameraReset()
    {
        cameraReset.SetActive(false);
        ViewSubMenu(false);
    }

    public void ClosePreviewEditMode()
    {
        previewEditMode.SetActive(false);
        ViewSubMenu(false);
    }

    public void CloseView2D3D()
    {
        view2D3D.SetActive(false);
        ViewSubMenu(false);
    }

    public void EditRoomSubMenu(bool val)
    {
        editRoomSubMenu.SetActive(val);
    }

    public void CloseClearRoom()
    {
        clearRoom.SetActive(false);
        EditRoomSubMenu(false);
    }

    public void CloseNewDimension()
    {
        newDimension.SetActive(false);
        EditRoomSubMenu(false);
    }

    /// <summary>
    /// Uses a higher bound than CloseInsertObjects: with editCount at 2 this list still opens,
    /// while the object list would not.
    /// </summary>
    public void CloseFloorDesign()
    {
        floorDesign.SetActive(false);
        EditRoomSubMenu(false);

        if (PlayerPrefs.GetInt("editCount", 0) < 3)
        {
            FloorDesignList(true);
        }
    }

    /// <summary>
    /// Hands over from the edit-room submenu to the wall options panel.
    /// </summary>
    public void CloseEditWall()
    {
        editWall.SetActive(false);
        EditRoomSubMenu(false);
        EditWallOptions(true);
    }

    public void RoomDimension(bool val)
    {
        roomDimension.SetActive(val);
    }

    public void CloseEnterLength()
    {
        enterLength.SetActive(false);
    }

    public void CloseEnterWidth()
    {
        enterWidth.SetActive(false);
    }

    public void CloseEnterHeight()
    {
        enterHeight.SetActive(false);
    }

    /// <summary>
    /// Hides the OK hint, all three entry hints and the panel, even if the entry hints were never
    /// closed on their own.
    /// </summary>
    public void CloseRoomDimensionOk()
    {
        roomDimensionOk.SetActive(false);
        CloseEnterLength();
        CloseEnterWidth();
        CloseEnterHeight();
        RoomDimension(false);
    }

    public void EditWallOptions(bool val)
    {
        editWallOptions.SetActive(val);
    }

    public void CloseBucket()
    {
        bucket.SetActive(false);
        EditWallOptions(false);
    }

    /// <summary>
    /// Together with CloseColorPlatteOk this forms a loop: wall options, then palette, then back to
    /// wall options, where pickColor stays hidden so only the remaining wall hints show.
    /// </summary>
    public void ClosePickColor()
    {
        pickColor.SetActive(false);
        EditWallOptions(false);
        ColorPalette(true);
    }

    /// <summary>
    /// Nothing in this class leads back to wall options from the copy panel.
    /// </summary>
    public void CloseCopyColor()
    {
        copyColor.SetActive(false);
        EditWallOptions(false);
        ColorCopy(true);
    }

    /// <summary>
    /// Like CloseBucket, this closes the wall options panel without opening another.
    /// </summary>
    public void ClosePickImage()
    {
        pickImage.SetActive(false);
        EditWallOptions(false);
    }

    public void ColorPalette(bool val)
    {
        colorPalette.SetActive(val);
    }

    public void CloseCircleSlider()
    {
        circleSlider.SetActive(false);
    }

    public void CloseChangeColor()
    {
        changeColor.SetActive(false);
    }

    public void CloseChangeTranference()
    {
        changeTranference.SetActive(false);
    }

    /// <summary>
    /// Hides the palette's OK hint and the palette, then reopens wall options; the other palette
    /// hints are left as they are.
    /// </summary>
    public void CloseColorPlatteOk()
    {
        colorPaletteOk.SetActive(false);
        ColorPalette(false);
        EditWallOptions(true);
    }

    public void ColorCopy(bool val)
    {
        colorCopy.SetActive(val);
    }

    public void CloseCopy()
    {
        copy.SetActive(false);
    }

    /// <summary>
    /// cloneSelectObject is hidden first on both true and false, so opening or closing the object
    /// panel always clears that hint.
    /// </summary>
    public void ObjectController(bool val)
    {
        CloseCloneSelectObject();
        objectController.SetActive(val);
    }

    public void CloseSelectObject()
    {
        selectObject.SetActive(false);
    }

    public void CloseMoveObject()
    {
        moveObject.SetActive(false);
    }

    public void ClosePlaceObject()
    {
        placeObject.SetActive(false);
    }

    /// <summary>
    /// Swaps the object panel for the navigation panel; CloseExpand swaps back, with this hint
    /// still hidden.
    /// </summary>
    public void CloseNavigationController()
    {
        navigationController.SetActive(false);
        ObjectController(false);
        ObjectNavigationController(true);
    }

    public void CloseCloneObject()
    {
        cloneObject.SetActive(false);
    }

    /// <summary>
    /// Swaps to the transform panel; only ObjectTransformController(false) hides it again, and none
    /// of its hints do.
    /// </summary>
    public void CloseTransformController()
    {
        transformController.SetActive(false);
        ObjectController(false);
        ObjectTransformController(true);
    }

    /// <summary>
    /// Closes the object panel without opening another.
    /// </summary>
    public void CloseDeleteObject()
    {
        deleteObject.SetActive(false);
        ObjectController(false);
    }

    public void ObjectNavigationController(bool val)
    {
        objectNavigationController.SetActive(val);
    }

    /// <summary>
    /// Reopening through ObjectController(true) also hides cloneSelectObject.
    /// </summary>
    public void CloseExpand()
    {
        expand.SetActive(false);
        ObjectNavigationController(false);
        ObjectController(true);
    }

    public void CloseUpDown()
    {
        upDown.SetActive(false);
    }

    public void CloseForntBack()
    {
        frontBack.SetActive(false);
    }

    public void CloseLeftRight()
    {
        leftRight.SetActive(false);
    }

    public void ObjectTransformController(bool val)
    {
        objectTransformController.SetActive(val);
    }

    public void CloseTransformMode()
    {
        transformMode.SetActive(false);
    }

    public void CloseReset()
    {
        objectScaleReset.SetActive(false);
    }

    public void CloseSelectSlider()
    {
        objectSelectSlider.SetActive(false);
    }

    public void InsertObjectList(bool val)
    {
        objectList.SetActive(val);
    }

    public void CloseObjectCategory()
    {
        objestSelectCategory.SetActive(false);
    }

    public void SelectObjectCategorySubMenu(bool val)
    {
        objestSelectCategorySubMenu.SetActive(val);
    }

    /// <summary>
    /// Hides the category submenu as well, but leaves the object list open.
    /// </summary>
    public void CloseInsertObject()
    {
        insertObject.SetActive(false);
        SelectObjectCategorySubMenu(false);
    }

    public void CloseUnlockObject()
    {
        unlockObject.SetActive(false);
    }

    public void FloorDesignList(bool val)
    {
        floorDesignList.SetActive(val);
    }

    public void CloseFloorDesignCategory()
    {
        floorDesignSelectCategory.SetActive(false);
    }

    public void SelectFloorDesignCategorySubMenu(bool val)
    {
        floorDesignSelectCategorySubMenu.SetActive(val);
    }

    public void CloseAddFloorDesign()
    {
        addFloorDesign.SetActive(false);
    }

    public void CloseUnlockFloorDesign()
    {
        unlockFloorDesign.SetActive(false);
    }

    public void PreviewCameraController(bool val)
    {
        previewCameraControl.SetActive(val);
    }

    public void ClosePreviewCameraMove()
    {
        previewCameraMove.SetActive(false);
    }

    public void ClosePreviewCameraElevation()
    {
        previewCameraElevation.SetActive(false);
    }

    public void ClosePreviewCameraRotate()
    {
        previewCameraRotate.SetActive(false);
    }

    public void ClosePreviewCameraZoom()
    {
        previewCameraZoom.SetActive(false);
    }

    public void PreviewMainMenu(bool val)
    {
        previewMainMenu.SetActive(val);
    }

    /// <summary>
    /// Hides the preview menu and camera panel without opening another panel.
    /// </summary>
    public void ClosePreviewRoom()
    {
        previewExit.SetActive(false);
        PreviewMainMenu(false);
        PreviewCameraController(false);
    }

    /// <summary>
    /// Preview counterpart of CloseEditView, leading to the preview submenu.
    /// </summary>
    public void ClosePreviewView()
    {
        previewView.SetActive(false);
        PreviewMainMenu(false);
        PreviewCameraController(false);
        PreviewSubMenu(true);
    }

    public void PreviewSubMenu(bool val)
    {
        previewSubMenu.SetActive(val);
    }

    /// <summary>
    /// Both preview submenu entries close the whole submenu.
    /// </summary>
    public void ClosePreviewCameraReset()
    {
        previewCameraReset.SetActive(false);
        PreviewSubMenu(false);
    }

    public void ClosePreview2D3D()
    {
        preview2D3D.SetActive(false);
        PreviewSubMenu(false);
    }

    /// <summary>
    /// Sets the position relative to the RectTransform's anchors. If the object has no
    /// RectTransform, GetComponent returns null and the assignment throws. The three setters below
    /// work the same way on their own hints.
    /// </summary>
    public void SetInsertObjectPosition(Vector2 position)
    {
        insertObject.GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void SetUnlockObjectPosition(Vector2 position)
    {
        unlockObject.GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void SetInsertFloorDesignPosition(Vector2 position)
    {
        addFloorDesign.GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void SetUnlockFloorDesignPosition(Vector2 position)
    {
        unlockFloorDesign.GetComponent<RectTransform>().anchoredPosition = position;
    }
}
