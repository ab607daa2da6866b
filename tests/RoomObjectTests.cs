/*
 * Drives the Player with scripted touches, key presses and method calls to check how placed
 * objects are selected, moved, transformed, duplicated, deleted and restored. Most tests start
 * from the furnished room that the first helper builds, with the chair selected. They read results
 * from transforms, buttons, the north wall's collider and the undo list. The undo count is read by
 * reflection from a private list, so its checks compare counts before and after an action. Wall
 * cuts are probed by casting rays at the north wall: a ray that passes through means a hole.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayerRun;

// Select, move, drop, resize and rotate, duplicate, delete, clear and undo.
public class RoomObjectTests
{
    // A room with a chair in the middle and a door in the north wall, the list closed (3D view).
    static PlayerRun Furnished(out GameObject chair, out GameObject door)
    {
        var run = OpenList("Furniture");
        run.Insert("Chair", "340,180");
        run.Run("call ListController.OpenCategory @Openings");
        run.Insert("Door", "340,305");
        run.Run("call UICanvasController.OpenCloseIcons empty", "frames 1");
        // The chair and door are taken by their order under RoomObjects, read one frame after
        // "empty" closes the icons.
        chair = Objects[0].gameObject; door = Objects[1].gameObject;
        Select(run, chair);
        return run;
    }

    static void Tap(PlayerRun run, GameObject g) => run.Run($"touch @{g.name} Began", $"touch @{g.name} Ended");
    /// <summary>
    /// Tapping a selected object deselects it, as the first test shows. So a second tap is made
    /// when the first leaves thisObject false, and Select always ends with the object selected.
    /// </summary>
    static void Select(PlayerRun run, GameObject g) { Tap(run, g); if (!g.GetComponent<ObjectController>().thisObject) Tap(run, g); }
    /// <summary>
    /// Fails if the private undoActionsDatas field is renamed or the scene has no UndoActions.
    /// </summary>
    static int UndoCount => ((IList<UndoActionData>)typeof(UndoActions).GetField("undoActionsDatas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<UndoActions>())).Count;
    static bool Outlined(GameObject g) => g.GetComponent<cakeslice.OutLine>().enabled;
    /// <summary>
    /// The ray starts at z 0 and runs along +z toward the wall. No hit at (x, y) means the wall's
    /// mesh has a hole there.
    /// </summary>
    static bool Holed(float x, float y) => !Find("northWall").GetComponent<MeshCollider>().Raycast(new Ray(new Vector3(x, y, 0), Vector3.forward), out _);
    static bool Interactable(string name) => Find(name).GetComponent<Button>().interactable;

    [Fact]
    public void TapSelectsAndTappingAnotherObjectSwitches()
    {
        using var run = Furnished(out var chair, out var door);
        Assert.True(Outlined(chair) && Active("objectControllerPanel"));
        // The outline must also be registered with the camera's outline effect, not just enabled.
        Assert.Contains(chair.GetComponent<cakeslice.OutLine>(), Camera.main.GetComponent<cakeslice.OutlineEffect>().outlines);
        Tap(run, door);
        Assert.False(Outlined(chair) || chair.GetComponent<ObjectController>().thisObject);
        Assert.True(Outlined(door));
        // Tapping the already selected door clears the selection and hides the controller panel.
        Tap(run, door);
        Assert.False(Outlined(door) || Active("objectControllerPanel"));
    }

    [Fact]
    public void DraggingMovesTheSelectedObjectWithOneUndoEntry()
    {
        using var run = Furnished(out var chair, out _);
        var start = chair.transform.position;
        int entries = UndoCount;
        // The drag ends with the chair at lower x and higher z at the same height, and the whole
        // drag adds one undo entry.
        run.Run($"touch @{chair.name} Began", "touch 330,200 Moved", "touch 310,210 Moved", "touch 310,210 Ended");
        Assert.True(chair.transform.position.x < start.x && chair.transform.position.z > start.z);
        Assert.Equal(start.y, chair.transform.position.y);
        Assert.Equal(entries + 1, UndoCount);
        var p = Host.ScreenPoint("@" + chair.name);
        // A half-pixel move from the chair's own screen point adds no entry.
        run.Run($"touch {p.x},{p.y} Began", $"touch {p.x + 0.5f},{p.y} Moved", $"touch {p.x + 0.5f},{p.y} Ended");
        Assert.Equal(entries + 1, UndoCount);
        // Undo under a decimal-comma culture must still return the chair exactly to its start.
        WithDecimalComma(() => run.Run("call UndoActions.DoUndoAction"));
        Assert.Equal(start, chair.transform.position);
    }

    [Theory]
    [InlineData(0, 0, 1)]
    [InlineData(90, 1, 0)]
    [InlineData(180, 0, -1)]
    [InlineData(270, -1, 0)]
    public void ArrowsMoveRelativeToTheCameraHeading(float yaw, float x, float z)
    {
        using var run = Furnished(out var chair, out _);
        run.Run("call ObjectControllerFunctions.OpenNavigationController");
        Camera.main.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var start = chair.transform.position;
        int entries = UndoCount;
        // Holding front over three frames moves four steps of 1.5 along the camera's heading,
        // still as one undo entry. Yaw 90 gives (6,0,0) and yaw 180 gives (0,0,-6).
        run.Run("press front", "frames 3", "release front");
        Assert.Equal(entries + 1, UndoCount);
        var moved = chair.transform.position - start;
        Assert.Equal(new Vector3(x, 0, z) * 1.5f * 4, moved);
        // A press without frames moves one step along (z,0,-x), the camera's right. Yaw 0 gives
        // (1.5,0,0).
        run.Run("press right", "release right");
        Assert.Equal(new Vector3(z, 0, -x) * 1.5f, chair.transform.position - start - moved);
        // Up leaves the height untouched.
        run.Run("press up", "frames 3", "release up");
        Assert.Equal(start.y, chair.transform.position.y);
    }

    [Fact]
    public void WallObjectsSlideAlongTheirWallAndStayInsideIt()
    {
        using var run = Furnished(out _, out var door);
        Select(run, door);
        // After one left step the door stays at z 62, the north wall's plane. Its cut follows it:
        // the probe 8 left of x 6.33 finds a hole, and the probe at 9.33 + 8 does not.
        run.Run("call ObjectControllerFunctions.OpenNavigationController", "press left", "release left");
        Assert.Equal(62f, door.transform.position.z);
        Assert.Equal(6.33f, door.transform.position.x, 2);
        Assert.True(Holed(6.33f - 8, -20) && !Holed(9.33f + 8, -20));
        // Held right for 40 frames, the door stops with its right edge at x 49.9. Its brush, named
        // after the door, sits under tragetNorthWall, and the wall is cut at x 45.
        run.Run("press right", "frames 40", "release right");
        Assert.Equal(49.9f, door.GetComponent<Renderer>().bounds.max.x, 2);
        Assert.Equal("tragetNorthWall", GameObject.Find("Brush_" + door.name).transform.parent.name);
        Assert.True(Holed(45, -20));
    }

    [Fact]
    public void PlaceObjectDropsAGravityObjectOntoWhatLiesBelow()
    {
        using var run = OpenList("Furniture");
        run.Insert("Table", "340,180");
        run.Run("call ListController.OpenCategory @Decor");
        run.Insert("Vase", "400,250");
        run.Run("call UICanvasController.OpenCloseIcons empty", "frames 1");
        var table = Objects[0].gameObject; var vase = Objects[1].gameObject;
        Select(run, table);
        // placeObject is disabled for the table and enabled for the vase.
        Assert.False(Find("placeObject").GetComponent<Button>().interactable);
        Select(run, vase);
        Assert.True(Find("placeObject").GetComponent<Button>().interactable);
        vase.transform.position = new Vector3(table.transform.position.x, 0, table.transform.position.z);
        // Right after PlaceObject, the place, duplicate and delete buttons are disabled. After 3
        // seconds the vase's collider bottom sits on the table top, its Rigidbody is gone, and
        // place and delete are usable again.
        run.Run("call ObjectControllerFunctions.PlaceObject");
        Assert.False(Interactable("placeObject") || Interactable("cloneObject") || Interactable("delete"));
        run.Run("wait 3");
        Assert.Equal(table.GetComponent<MeshCollider>().bounds.max.y, vase.GetComponent<MeshCollider>().bounds.min.y, 2);
        Assert.Null(vase.GetComponent<Rigidbody>());
        Assert.True(Interactable("placeObject") && Interactable("delete"));
        // The vase is moved clear of the table and the room is resized to 18 x 14 x 11, so the
        // second drop must end on the floor collider as it stands after the resize.
        vase.transform.position = new Vector3(-20, 0, 0);
        run.Run("call UICanvasController.GetNewDimensions", "type newLength 18", "type newWidth 14", "type newHeight 11", "call UICanvasController.Ok");
        Select(run, vase);
        run.Run("call ObjectControllerFunctions.PlaceObject", "wait 6");
        Assert.Equal(Find("floor").GetComponent<BoxCollider>().bounds.max.y, vase.GetComponent<MeshCollider>().bounds.min.y, 2);
    }

    [Fact]
    public void TransformPanelResizesRotatesResetsAndCancelsItsOwnChanges()
    {
        using var run = Furnished(out var chair, out _);
        int entries = UndoCount;
        run.Run("call ObjectControllerFunctions.OpenTransformPanel", "call TransformObject.EnableSlider length", "set lengthSlider 2.6");
        Assert.Equal(new Vector3(26, 52, 26), chair.transform.localScale);
        Assert.Equal("2.6", Text("lengthText"));
        // After a tap elsewhere on screen, increaseLength takes the slider from 2.6 to 2.61.
        run.Run("touch 600,20 Began", "touch 600,20 Ended", "call TransformObject.increaseLength");
        Assert.Equal(2.61f, Find("lengthSlider").GetComponent<Slider>().value, 3);
        run.Run("call TransformObject.EnableSlider rotate", "set rotateSlider 30");
        Assert.Equal(30f, chair.transform.eulerAngles.y, 2);
        // Three entries have been added by this point.
        Assert.Equal(entries + 3, UndoCount);
        run.Run("call TransformObject.ResetObject");
        Assert.Equal(new Vector3(26, 26, 26), chair.transform.localScale);
        Assert.False(Object.FindObjectOfType<SaveDesign>().isSaved); // the inserts before the panel are unsaved
        // Cancel removes every entry this panel added and returns to the controller panel, yet the
        // design stays unsaved.
        run.Run("call TransformObject.Cancel");
        Assert.False(Object.FindObjectOfType<SaveDesign>().isSaved);
        Assert.Equal(entries, UndoCount);
        Assert.True(Active("objectControllerPanel") && !Active("objectTransformPanel"));
    }

    [Fact]
    public void AspectRatioResizeStopsInProportionAtASliderLimit()
    {
        using var run = Furnished(out var chair, out _);
        // With the aspect ratio locked, a length of 100 is asked for. The height slider reaches
        // its maximum, length stops at 9 / 0.9 * 0.5 = 5, x and y scale stay equal, and z scale
        // reaches 100.
        run.Run("call ObjectControllerFunctions.OpenTransformPanel", "call TransformObject.SetAspectRatioChange", "call TransformObject.EnableSlider length", "set lengthSlider 100");
        var height = Find("heightSlider").GetComponent<Slider>();
        Assert.Equal(height.maxValue, height.value);
        Assert.Equal(9f / 0.9f * 0.5f, Find("lengthSlider").GetComponent<Slider>().value, 2);
        Assert.Equal(chair.transform.localScale.x, chair.transform.localScale.y, 2);
        Assert.Equal(100f, chair.transform.localScale.z, 1);
    }

    [Fact]
    public void WallObjectsKeepWidthAndRotationAndRecutTheirWall()
    {
        using var run = Furnished(out _, out var door);
        Select(run, door);
        run.Run("call ObjectControllerFunctions.OpenTransformPanel");
        // For a wall object, width and rotate are disabled, and the cut starts below y 15 at x
        // 9.33.
        Assert.False(Find("width").GetComponent<Button>().interactable || Find("rotate").GetComponent<Button>().interactable);
        Assert.True(Holed(9.33f, -20) && !Holed(9.33f, 15));
        // Length 1.2 sets x scale 30 while the yaw stays 90. The cut widens to reach x 9.33 + 5
        // but not 9.33 + 8. Height 7 then raises it to y 15.
        run.Run("call TransformObject.EnableSlider length", "set lengthSlider 1.2");
        Assert.Equal(30f, door.transform.localScale.x);
        Assert.Equal(90f, door.transform.eulerAngles.y);
        Assert.True(Holed(9.33f + 5, -20) && !Holed(9.33f + 8, -20));
        run.Run("call TransformObject.EnableSlider height", "set heightSlider 7");
        Assert.True(Holed(9.33f, 15));
    }

    [Fact]
    public void DuplicateMakesACopyAsideThatUndoRemoves()
    {
        using var run = Furnished(out var chair, out _);
        run.Run("call ObjectControllerFunctions.Duplicate");
        var copy = Objects[2];
        // The copy is placed 3 units off on x and z, keeps the scale and gets its own name.
        Assert.Equal(chair.transform.position + new Vector3(3, 0, 3), copy.position);
        Assert.Equal(chair.transform.localScale, copy.localScale);
        Assert.NotEqual(chair.name, copy.name);
        // Tapping the copy must log no exception and must select and outline it. One undo then
        // removes it.
        var p = Camera.main.WorldToScreenPoint(copy.GetComponent<Renderer>().bounds.max - Vector3.one); // the copy's corner that the chair leaves clear
        Assert.DoesNotContain("exception", run.Run($"touch {p.x},{p.y} Began", $"touch {p.x},{p.y} Ended"));
        Assert.True(copy.GetComponent<ObjectController>().thisObject && Outlined(copy.gameObject));
        run.Run("call UndoActions.DoUndoAction", "frames 1");
        Assert.Equal(2, Objects.Length);
    }

    [Fact]
    public void DeleteAsksAndUndoBringsTheObjectAndItsCutBack()
    {
        using var run = Furnished(out _, out var door);
        Select(run, door);
        // No keeps both objects and hides the confirmation. Yes removes the door and its cut, and
        // undo after a wait puts the door back as the second object, with its cut.
        run.Run("call ObjectControllerFunctions.DeleteObject", "call ObjectControllerFunctions.No");
        Assert.Equal(2, Objects.Length);
        Assert.False(Active("deleteObjectConform"));
        run.Run("call ObjectControllerFunctions.DeleteObject", "call ObjectControllerFunctions.Yes", "frames 3");
        Assert.Single(Objects);
        Assert.False(Holed(9.33f, -20));
        run.Run("call UndoActions.DoUndoAction", "wait 1");
        Assert.Equal(door.name, Objects[1].name);
        Assert.True(Holed(9.33f, -20));
        // After a save and a reopen as Clone, delete and undo are checked again in the new
        // session.
        run.Run("call SaveDesign.SaveRoom", "wait 4");
        run.Open("Clone");
        Select(run, Objects[1].gameObject);
        run.Run("call ObjectControllerFunctions.DeleteObject", "call ObjectControllerFunctions.Yes", "frames 3", "call UndoActions.DoUndoAction", "wait 1");
        Assert.Equal(2, Objects.Length);
        Assert.False(Interactable("undo")); // the only entry was undone
    }

    [Fact]
    public void ClearRoomAsksAndUndoBringsEverythingBack()
    {
        using var run = Furnished(out _, out _);
        // No keeps both objects and the clear icon usable. Yes empties RoomObjects and removes the
        // cut, and one undo restores both objects and the cut.
        run.Run("call DownloadAssetObject.clearRoomObjects", "call DownloadAssetObject.No");
        Assert.Equal(2, Objects.Length);
        Assert.True(Interactable("clearRoomObjectIcon"));
        run.Run("call DownloadAssetObject.clearRoomObjects", "call DownloadAssetObject.Yes", "frames 3");
        Assert.Empty(Objects);
        Assert.False(Holed(9.33f, -20));
        run.Run("call UndoActions.DoUndoAction", "wait 1");
        Assert.Equal(2, Objects.Length);
        Assert.True(Holed(9.33f, -20));
    }

    [Fact]
    public void UndoRevertsInsertsPhotosRotationsAndResetsUntilNothingIsLeft()
    {
        using var run = Furnished(out var chair, out var door);
        // The two undos return first to 30, undoing the reset, and then to 180, the chair's yaw
        // before the rotation.
        run.Run("call ObjectControllerFunctions.OpenTransformPanel", "call TransformObject.EnableSlider rotate", "set rotateSlider 30", "touch 600,20 Began", "touch 600,20 Ended");
        run.Run("call TransformObject.ResetObject", "call TransformObject.Ok");
        run.Run("call UndoActions.DoUndoAction");
        Assert.Equal(30f, chair.transform.eulerAngles.y, 2);
        run.Run("call UndoActions.DoUndoAction");
        Assert.Equal(180f, chair.transform.eulerAngles.y, 2);

        // A plain 4 x 4 JPEG is written as the camera image and applied to the north wall, and the
        // wall file it leaves is kept for comparison.
        File.WriteAllBytes(run.File("demo/cameraImage.jpg"), new Texture2D(4, 4).EncodeToJPG(90));
        var red = new Texture2D(4, 4); red.SetPixel(0, 0, new Color(1, 0, 0));
        Object.FindObjectOfType<ApplyImage>().ChangeImage("northWall");
        var first = File.ReadAllBytes(run.File("demo/northWall.jpg"));
        File.WriteAllBytes(run.File("demo/cameraImage.jpg"), red.EncodeToJPG(90));
        // The undo entry and the wall's current data are recorded before the red image is applied,
        // so the next undo has the first image's state to restore: the same file bytes and a
        // texture on the wall.
        Object.FindObjectOfType<UndoActions>().SetUndoStack("EditWall", "northWall");
        Object.FindObjectOfType<UndoActions>().SetWallMaterials("northWall", Object.FindObjectOfType<SaveDesign>().ReturnWallDatas());
        Object.FindObjectOfType<ApplyImage>().ChangeImage("northWall");
        run.Run("call UndoActions.DoUndoAction");
        Assert.Equal(first, File.ReadAllBytes(run.File("demo/northWall.jpg")));
        Assert.NotNull(Find("northWall").GetComponent<Renderer>().sharedMaterial.mainTexture);

        // Two more undos remove the door with its cut and then the chair, leaving the undo button
        // disabled.
        run.Run("call UndoActions.DoUndoAction", "wait 1");
        Assert.Single(Objects);
        Assert.False(Holed(9.33f, -20));
        run.Run("call UndoActions.DoUndoAction", "frames 2");
        Assert.Empty(Objects);
        Assert.False(Interactable("undo"));
        run.Run("call UICanvasController.OpenCloseIcons insertObject", "wait 1.1", "call ListController.OpenCategory @Openings");
        run.Insert("Door", "340,305");
        run.Run("call UndoActions.DoUndoAction", "wait 1");
        Assert.False(Interactable("undo")); // a wall object's insert, undone after a wait
    }
}
