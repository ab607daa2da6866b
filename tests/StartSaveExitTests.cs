/*
 * Opens designs through the Player with different modes and ids. It checks the built room, the
 * files written under the data folder, the texts shown and the activity lines written to the
 * output. A reopen in the same data folder reaches a saved design, a further edit run or a
 * preview. Two tests delete the save file first, so that a later save shows up as the file coming
 * back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;
using static PlayerRun;

// Start and load, save, auto-save, exit and the user guide, through the Player.
public class StartSaveExitTests
{
    static Color WallColor(string wall) => Find(wall).GetComponent<Renderer>().sharedMaterial.color;

    [Fact]
    public void NewDesignBuildsTheRoomSavesAndUploads()
    {
        using var run = new PlayerRun("New");
        // With the default length 12 and width 10 the area is 120 sq ft. The new design is saved
        // under the id's folder, and an upload activity is printed.
        Assert.Equal("Area: 120 sq ft", Text("area"));
        Assert.False(Active("HomeScreenCanvas"));
        Assert.Equal(new Vector3(108, 90, 4), Find("tragetNorthWall").transform.localScale);
        Assert.Equal(new Vector3(128, 90, 4), Find("tragetEastWall").transform.localScale);
        Assert.Equal(new Vector3(0, 0, 62), Find("northWall").transform.position);
        Assert.Equal(new Vector3(52, 0, 0), Find("eastWall").transform.position);
        Assert.Equal(-47f, Find("floor").transform.position.y);
        Assert.Equal(Color.white, WallColor("westWall"));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), WallColor("floor"));
        Assert.True(File.Exists(run.File("demo/demo.save")));
        Assert.Contains("activity: uploadToServer", run.Output.ToString());
    }

    [Fact]
    public void GuideShowsOnTheFirstTwoEditRunsAndTheFirstPreview()
    {
        using var run = new PlayerRun("New");
        Assert.True(Active("editUserGuide"));
        // The 2D view button hides view2D3D.
        run.Run("call CameraController.ButtonClickTwoDView");
        Assert.False(Active("view2D3D"));
        // Each Open is a run. The edit guide shows on the first two edit runs but not the third,
        // and the view guide on the first preview only. PlayerPrefs.txt ends up with editCount 2
        // and previewCount 1, compared with carriage returns removed.
        run.Open("Clone");
        Assert.True(Active("editUserGuide"));
        run.Open("Clone");
        Assert.False(Active("editUserGuide"));
        run.Open("Preview");
        Assert.True(Active("viewUserGuide"));
        run.Open("Preview");
        Assert.False(Active("viewUserGuide"));
        Assert.Equal("editCount=2\npreviewCount=1\n", File.ReadAllText(run.File("PlayerPrefs.txt")).Replace("\r", ""));
    }

    [Fact]
    public void SavedDesignReopensWithItsWallsAndCamera()
    {
        // Length 20 with the default width 10 gives the 200 sq ft checked after the reopen.
        using var run = new PlayerRun("New", "demo", "--length", "20");
        Object.FindObjectOfType<ApplyColor>().ChangeColor("northWall", new Color(1, 0.5f, 0, 1));
        Camera.main.transform.position = new Vector3(10, 5, -20);
        Camera.main.transform.rotation = Quaternion.Euler(10, 30, 0);
        Camera.main.fieldOfView = 49;
        // Saving must leave the camera as set and write a screenshot.
        run.Run("call SaveDesign.SaveRoom", "wait 4");
        Assert.Equal(new Vector3(10, 5, -20), Camera.main.transform.position);
        Assert.Equal(49f, Camera.main.fieldOfView);
        Assert.True(File.Exists(run.File("demo/screenShot.jpg")));

        // The design is reopened under a decimal-comma culture, and the colours, camera position
        // and yaw must come back as saved. The north wall's target scale matches the one in the
        // 12-long room.
        WithDecimalComma(() => run.Open("Clone"));
        Assert.Equal("Area: 200 sq ft", Text("area"));
        Assert.Equal(new Color(1, 0.5f, 0, 1), WallColor("northWall"));
        Assert.Equal(Color.white, WallColor("southWall"));
        Assert.Equal(new Vector3(10, 5, -20), Camera.main.transform.position);
        Assert.Equal(30f, Camera.main.transform.eulerAngles.y, 2);
        Assert.Equal(new Vector3(108, 90, 4), Find("tragetNorthWall").transform.localScale);
    }

    [Fact]
    public void PreviewIsViewOnly()
    {
        using var run = new PlayerRun("New");
        run.Open("Preview");
        Assert.True(Object.FindObjectOfType<UICanvasController>().isViewDesign);
        Assert.True(Active("previewClose"));
        Assert.False(Active("close"));
        Assert.False(Active("objectInsert"));
    }

    [Theory]
    [InlineData(null, "Unable to load the design file. Try later.")]
    [InlineData("", "Unable to load the design file.")]
    [InlineData("newer", "To edit/view this design, you need to update the app!")]
    public void UnopenableDesignShowsWhyAndExits(string content, string message)
    {
        using var run = new PlayerRun(null);
        // null leaves no design file, "" leaves an empty one, and "newer" writes a DesignDatas
        // with version 4. Each case gets its own text in the exit dialog, and Exit prints goBack
        // as the last activity.
        if (content != null)
        {
            Directory.CreateDirectory(run.File("bad"));
            using var file = File.Create(run.File("bad/bad.save"));
            if (content == "newer")
                new BinaryFormatter().Serialize(file, new DesignDatas { version = 4 });
        }
        run.Open("Clone", "bad");
        Assert.True(Active("exitUnity"));
        Assert.Equal(message, Text("exitUnityText"));
        Assert.EndsWith("activity: goBack\n", run.Run("call LoadDesign.Exit").Replace("\r", ""));
    }

    [Fact]
    public void CaptureThenSaveOnlySavesAndUploads()
    {
        using var run = new PlayerRun("New");
        // After a capture, a save still shows "Design saved" and uploads.
        run.Run("call SaveDesign.TakeScreenCapture", "wait 4");
        Assert.True(File.Exists(run.File("demo/originalScreenShot.jpg")));
        var output = run.Run("call SaveDesign.SaveRoom");
        Assert.Equal("Design saved", Text("showMessage"));
        Assert.Contains("activity: uploadToServer", output);
    }

    [Fact]
    public void EditingAutoSavesEveryFiveMinutes()
    {
        using var run = new PlayerRun("New");
        File.Delete(run.File("demo/demo.save"));
        // The deleted save file is still absent after 280 seconds and back after 290, with the
        // auto-save message.
        run.Run("wait 280");
        Assert.False(File.Exists(run.File("demo/demo.save")));
        run.Run("wait 10");
        Assert.True(File.Exists(run.File("demo/demo.save")));
        Assert.Equal("Design saved automatically!", Text("showMessage"));
    }

    [Fact]
    public void ExitAsksToSaveAndExitWithoutSaveDeletesTheDesign()
    {
        using var run = new PlayerRun("New");
        // No closes the exit prompt. Yes opens the save confirmation without going back, and
        // ExitWithoutSave goes back and removes the design's folder.
        run.Run("call UICanvasController.Exit", "call UICanvasController.No");
        Assert.False(Active("exit"));
        Assert.DoesNotContain("goBack", run.Run("call UICanvasController.Exit", "call UICanvasController.Yes"));
        Assert.True(Active("saveConformation"));
        Assert.Contains("activity: goBack", run.Run("call UICanvasController.ExitWithoutSave"));
        Assert.False(Directory.Exists(run.File("demo")));
    }

    [Fact]
    public void ExitWithSaveSavesThenGoesBack()
    {
        using var run = new PlayerRun("New");
        File.Delete(run.File("demo/demo.save"));
        // Escape opens the same exit prompt. Saving on exit writes the file and prints the upload
        // before goBack, as the last two lines.
        var output = run.Run("key Escape", "call UICanvasController.Yes", "call UICanvasController.ExitWithSave", "wait 6");
        Assert.True(File.Exists(run.File("demo/demo.save")));
        Assert.EndsWith("activity: uploadToServer\nactivity: goBack\n", output.Replace("\r", ""));
    }
}
