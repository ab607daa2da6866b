/*
 * Drives a running scene through PlayerRun scripts of touches, method calls, typed field text,
 * waits, frames and key presses, then asserts on the main camera, the walls' renderers, colliders
 * and materials, UI panels and the wall data the save component reports. Each fact opens its own
 * PlayerRun in a using declaration, so the run is disposed when the fact returns. Find, Active and
 * Text come from PlayerRun through the static using. A touch step names a point as x,y screen
 * pixels or as @ with an object's name, and it can list several fingers, each followed by its
 * phase.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayerRun;

// Camera, view, hidden walls, modes, resize, paint, colour copy and photos.
public class CameraWallTests
{
    static Transform Cam => Camera.main.transform;
    static Material Mat(string wall) => Find(wall).GetComponent<Renderer>().sharedMaterial;
    static Color ImageColor(string name) => Find(name).GetComponent<Image>().color;

    [Fact]
    public void FingersMoveRaiseRotateAndZoomTheCameraButNotOnUi()
    {
        using var run = new PlayerRun();
        var start = Cam.position;
        // A one-finger drag of 10 pixels to the right moves the camera along x only; the y check
        // is exact, so any vertical drift fails.
        run.Run("touch 300,200 Began", "touch 310,200 Moved", "touch 310,200 Ended");
        Assert.True(Cam.position.x > start.x && Cam.position.y == start.y);
        var moved = Cam.position;
        // A drag that begins on the undo button must leave the camera where it was, even after
        // travelling 300 pixels.
        run.Run("touch @undo Began", "touch 610,300 Moved", "touch 610,300 Ended");
        Assert.Equal(moved, Cam.position);
        // With two fingers, moving the second 10 pixels up while the first stays raises the
        // camera, and moving both sideways turns it about its vertical axis.
        run.Run("touch 300,100 Began 400,100 Began", "touch 300,100 Stationary 400,110 Moved");
        Assert.True(Cam.position.y > moved.y);
        run.Run("touch 310,100 Moved 400,110 Moved");
        Assert.NotEqual(0f, Cam.eulerAngles.y);
        // With three fingers, spreading the third from 300 to 400 sets the field of view to 30;
        // pulling it back to 100 and then out to 560 ends at exactly 20.
        run.Run("touch 310,100 Ended 400,110 Ended", "touch 100,100 Began 200,100 Began 300,100 Began",
            "touch 100,100 Stationary 200,100 Stationary 400,100 Moved");
        Assert.Equal(30f, Camera.main.fieldOfView, 3);
        run.Run("touch 100,100 Stationary 200,100 Stationary 100,100 Moved", "touch 100,100 Stationary 200,100 Stationary 560,100 Moved");
        Assert.Equal(20f, Camera.main.fieldOfView);
    }

    [Fact]
    public void CameraStaysInsideTheRoomLimits()
    {
        using var run = new PlayerRun();
        var ui = Object.FindObjectOfType<UICanvasController>();
        Cam.position = new Vector3(1000, 1000, 1000);
        // A far-out position is clamped to 138.87, 45.9 and 148.77; the negative side mirrors x
        // and z, but its y bound is -44.9, one unit nearer than the top.
        ui.LimitCameraEnvironment();
        var limit = Cam.position;
        Assert.Equal(138.87f, limit.x, 2);
        Assert.Equal(45.9f, limit.y, 2);
        Assert.Equal(148.77f, limit.z, 1);
        Cam.position = new Vector3(-1000, -1000, -1000);
        ui.LimitCameraEnvironment();
        Assert.Equal(-limit.x, Cam.position.x);
        Assert.Equal(-44.9f, Cam.position.y, 3);
        Assert.Equal(-limit.z, Cam.position.z, 3);
    }

    [Fact]
    public void TwoDViewHatchesTheWallsAndThreeDAndResetRestore()
    {
        using var run = new PlayerRun();
        // The 2D view gives an orthographic camera looking straight down, hatch-shaded outlined
        // walls and a toggle showing only threeD; 3D restores the specular shader, and reset
        // restores z -148.87 and field of view 55.
        run.Run("call CameraController.ButtonClickTwoDView");
        Assert.True(Camera.main.orthographic);
        Assert.Equal(90f, Cam.eulerAngles.x);
        Assert.Equal("Custom/hatch", Mat("northWall").shader.name);
        Assert.True(Find("northWall").GetComponent<cakeslice.OutLine>().enabled);
        Assert.True(Active("threeD") && !Active("twoD"));
        run.Run("call CameraController.ButtonClickThreeDView");
        Assert.False(Camera.main.orthographic);
        Assert.Equal("Legacy Shaders/Specular", Mat("northWall").shader.name);
        Cam.position = new Vector3(5, 5, 5);
        run.Run("call UICanvasController.ButtonClickCameraReset");
        Assert.Equal(-148.87f, Cam.position.z, 2);
        Assert.Equal(55f, Camera.main.fieldOfView);
    }

    [Fact]
    public void WallsBetweenCameraAndRoomHide()
    {
        using var run = new PlayerRun();
        // From the starting camera the south wall is hidden while the north wall shows; at z -44
        // the south wall and its collider return after one frame, and at x 70 the east wall and
        // its collider turn off.
        Assert.False(Find("southWall").GetComponent<Renderer>().enabled);
        Assert.True(Find("northWall").GetComponent<Renderer>().enabled);
        Cam.position = new Vector3(0, 0, -44);
        run.Run("frames 1");
        Assert.True(Find("southWall").GetComponent<Renderer>().enabled);
        Assert.True(Find("southWall").GetComponent<MeshCollider>().enabled);
        Cam.position = new Vector3(70, 0, 0);
        run.Run("frames 1");
        Assert.False(Find("eastWall").GetComponent<Renderer>().enabled);
        Assert.False(Find("eastWall").GetComponent<MeshCollider>().enabled);
    }

    [Fact]
    public void ModesIconsAutoHideAndEscape()
    {
        using var run = new PlayerRun();
        // Preview mode swaps the mode button to edit and disables the insert button; edit mode
        // reverses both.
        run.Run("call UICanvasController.ButtonClickPreviewMode");
        Assert.True(Active("edit") && !Active("preview"));
        Assert.False(Find("objectInsert").GetComponent<Button>().interactable);
        run.Run("call UICanvasController.ButtonClickEditMode");
        Assert.True(Active("preview") && Find("objectInsert").GetComponent<Button>().interactable);
        // Three seconds after hiding all icons the close icon is gone and the camera sits at the
        // origin tilted 15 degrees on x.
        run.Run("call UICanvasController.HideAllIcons", "wait 3");
        Assert.False(Active("close"));
        Assert.Equal(new Vector3(0, 0, 0), Cam.position);
        Assert.Equal(15f, Cam.eulerAngles.x);
        // A second call shows close again; with no input it hides within 16 seconds, and a tap
        // brings it back.
        run.Run("call UICanvasController.HideAllIcons");
        Assert.True(Active("close"));
        run.Run("wait 16");
        Assert.False(Active("close"));
        run.Run("touch 300,200 Began", "touch 300,200 Ended");
        Assert.True(Active("close"));
        // The first Escape opens the exit panel with its input blocker; the second closes it.
        run.Run("key Escape");
        Assert.True(Active("exit") && Active("stopUIInteration"));
        run.Run("key Escape");
        Assert.False(Active("exit"));
    }

    [Fact]
    public void ResizeValidatesAndCancelKeepsTheRoom()
    {
        using var run = new PlayerRun();
        // Each field gets its own message: an empty length, width 5 below the 6-foot minimum and
        // height 26 above the 25-foot maximum.
        run.Run("call UICanvasController.GetNewDimensions", "type newLength ", "type newWidth 5", "type newHeight 26", "call UICanvasController.Ok");
        Assert.Equal("Enter the value of length.", Text("lengthValidationText"));
        Assert.Equal("Minimum value of width is 6 feet.", Text("widthValidationText"));
        Assert.Equal("Maximum value of height is 25 feet.", Text("heightValidationText"));
        run.Run("type newLength 61", "type newWidth 10", "type newHeight 7", "call UICanvasController.Ok");
        Assert.Equal("Maximum value of length is 60 feet.", Text("lengthValidationText"));
        Assert.Equal("", Text("widthValidationText"));
        Assert.Equal("Minimum value of height is 8 feet.", Text("heightValidationText"));
        // Cancel discards typed values, so reopening shows length 12 and the north wall target
        // keeps its scale.
        run.Run("call UICanvasController.Cancel", "call UICanvasController.GetNewDimensions");
        Assert.Equal("12", Find("newLength").GetComponent<InputField>().text);
        Assert.Equal(new Vector3(108, 90, 4), Find("tragetNorthWall").transform.localScale);

        // 20 by 15 feet gives the 300 sq ft area text; the panel closes, the walls and floor are
        // rescaled and the north wall moves to z 102.
        run.Run("type newLength 20", "type newWidth 15", "type newHeight 10", "call UICanvasController.Ok");
        Assert.Equal("Area: 300 sq ft", Text("area"));
        Assert.False(Active("roomDimensionsPanel"));
        Assert.Equal(new Vector3(158, 100, 4), Find("tragetNorthWall").transform.localScale);
        Assert.Equal(new Vector3(0, 0, 102), Find("northWall").transform.position);
        Assert.Equal(new Vector3(158, 208, 4), Find("floor").transform.localScale);
    }

    /// <summary>
    /// Drag and ApplyPaint run while the finger is still down at the target point, before it lifts.
    /// </summary>
    static void Paint(PlayerRun run, string at) =>
        run.Run($"touch {at} Began", "call EditWall.Drag", "call EditWall.ApplyPaint", $"touch {at} Ended");

    [Fact]
    public void PickedColourPaintsTheWallUnderTheBucket()
    {
        using var run = new PlayerRun();
        Assert.False(Find("undo").GetComponent<Button>().interactable);
        // Zeroing green and blue leaves full red, so the bucket turns pure red.
        run.Run("call EditWall.OpenEditWallOptions", "call EditWall.OpenColorPicker", "type InputGreen 0", "type InputBlue 0", "call vc3ColorPicker.okButton");
        Assert.Equal(new Color(1, 0, 0, 1), ImageColor("bucket"));
        Paint(run, "@northWall");
        Assert.Equal(new Color(1, 0, 0, 1), Mat("northWall").color);
        // The paint is saved as Color data with the value written r,g,b,a, here 1,0,0,1, and undo
        // becomes available.
        Assert.Contains(Object.FindObjectOfType<SaveDesign>().ReturnWallDatas(), w => w.wallName == "northWall" && w.type == "Color" && w.value == "1,0,0,1");
        Assert.True(Object.FindObjectOfType<UndoActions>().UndoButtonInteractable());
        Paint(run, "@undo");
        Paint(run, "@floor");
        Assert.Equal(new Color(1, 0, 0, 1), Mat("floor").color);
        Assert.Equal(Color.white, Mat("westWall").color);
    }

    [Fact]
    public void PickerConvertsFieldsHexAndAxes()
    {
        using var run = new PlayerRun();
        // The axis point 328,114 gives (1, 0.5, 0.25); green shows 127, so 0.5 times 255, which is
        // 127.5, is cut down rather than rounded.
        run.Run("call EditWall.OpenEditWallOptions", "call EditWall.OpenColorPicker", "call vc3ColorPicker.Axis2PointerMove 328,114");
        Assert.Equal(new Color(1, 0.5f, 0.25f, 1), ImageColor("CurrentColour"));
        Assert.Equal("127", Find("InputGreen").GetComponent<InputField>().text);
        run.Run("type InputHex FF8000");
        Assert.Equal(new Color(1, 128 / 255f, 0, 1), ImageColor("CurrentColour"));
        // Red typed as 51.9 gives r 0.2, which is 51/255, so the fraction is dropped before the
        // channel is set.
        run.Run("type InputHex FF800080", "type InputRed 51.9");
        Assert.Equal(0.2f, ImageColor("CurrentColour").r, 3);
        Assert.Equal(128 / 255f, ImageColor("CurrentColour").a, 3); // the hex alpha, kept by a channel edit
        // In 0 - 1 mode the fields show four decimals and take values directly, 0.5 setting blue
        // to 0.5.
        run.Run("call vc3ColorPicker.SwitchMode");
        Assert.Equal("0 - 1", Text("ModeText"));
        Assert.Equal("0.2000", Find("InputRed").GetComponent<InputField>().text);
        run.Run("type InputBlue 0.5");
        Assert.Equal(0.5f, ImageColor("CurrentColour").b);
        // With H as the primary axis, InputValue sets the HSV value, read back as 0.25; cancel
        // then leaves the bucket white and closes the picker.
        run.Run("call vc3ColorPicker.SetPrimaryAxis H", "type InputValue 0.25");
        Color.RGBToHSV(ImageColor("CurrentColour"), out _, out _, out var v);
        Assert.Equal(0.25f, v, 3);
        run.Run("call vc3ColorPicker.cancelButton");
        Assert.Equal(Color.white, ImageColor("bucket"));
        Assert.False(Active("ColorPicker"));
    }

    [Fact]
    public void CopyTakesTheAverageColourUnderTheFinger()
    {
        using var run = new PlayerRun();
        // Holding a finger on the blue east wall for 1.2 seconds copies a near-pure blue into the
        // copy swatch and the bucket; at pixel 320,1 the copied green is 128/255.
        Object.FindObjectOfType<ApplyColor>().ChangeColor("eastWall", new Color(0, 0, 1, 1));
        run.Run("call EditWall.OpenEditWallOptions", "call EditWall.ColorCopy", "touch @eastWall Began", "wait 1.2", "touch @eastWall Ended");
        var copied = ImageColor("Copy");
        Assert.Equal(copied, ImageColor("bucket"));
        Assert.True(copied.b > 0.99f && copied.r < 0.01f);
        run.Run("call EditWall.ColorCopy", "touch 320,1 Began", "wait 1.2", "touch 320,1 Ended");
        Assert.Equal(128 / 255f, ImageColor("Copy").g, 4);
    }

    [Fact]
    public void PhotoGoesOnAWallAndTiledOnTheFloor()
    {
        using var run = new PlayerRun();
        run.Run("call EditWall.OpenEditWallOptions", "call EditWall.OpenImagePicker", "wait 1.2");
        Assert.Null(Find("bucket").GetComponent<Image>().sprite);
        File.WriteAllBytes(run.File("photo.jpg"), new Texture2D(8, 4).EncodeToJPG(90));
        // With --camera-image the picker logs an imageCapture activity and loads the 8 by 4 JPEG
        // into the bucket.
        run.Open("New", "demo", "--camera-image", run.File("photo.jpg"));
        var output = run.Run("call EditWall.OpenEditWallOptions", "call EditWall.OpenImagePicker", "wait 1.2");
        Assert.Contains("activity: imageCapture", output);
        Assert.Equal(8, Find("bucket").GetComponent<Image>().sprite.texture.width);
        // The photo painted on a wall and on the floor is stored as a JPEG per surface in the
        // design folder; the floor tiles it at 108/20 by 128/20 and saves Texture data naming
        // floor.
        Paint(run, "@northWall");
        Paint(run, "320,20");
        Assert.Equal(8, Mat("northWall").mainTexture.width);
        Assert.True(File.Exists(run.File("demo/northWall.jpg")) && File.Exists(run.File("demo/floor.jpg")));
        Assert.Equal(new Vector2(108 / 20f, 128 / 20f), Mat("floor").mainTextureScale);
        Assert.Contains(Object.FindObjectOfType<SaveDesign>().ReturnWallDatas(), w => w.wallName == "floor" && w.type == "Texture" && w.value == "floor");

    }
}
