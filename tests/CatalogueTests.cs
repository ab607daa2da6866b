/*
 * Covers the catalogues built from the data folder's list files: categories, items locked until
 * their bundle is on disk, downloads from a test server, drops of models and floor designs into
 * the room, and reopening a saved design. WithData and OpenList prepare the data, and serverUp
 * chooses whether the server answers. run.Insert with an item name and a screen point places a
 * model, and Objects holds the placed objects in order.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayerRun;

// Lists from the data folder, bundles, downloads, insert, and the room objects of a reopened design.
public class CatalogueTests
{
    /// <summary>
    /// An item counts as locked when its first child is active; a download turns that child off.
    /// </summary>
    static bool Locked(string item) => Find(item).transform.GetChild(0).gameObject.activeSelf;
    static Material Floor => Find("floor").GetComponent<Renderer>().sharedMaterial;

    [Fact]
    public void FloorDesignsComeFromTheirBundles()
    {
        using var run = WithData().Open("New");
        run.Run("call UICanvasController.ActiveFloorDesignList", "wait 1.1", "call FloorDesignListController.OpenCategory @Wood");
        // Past the grid's first child, Wood lists Oak, Walnut and Cherry in that order, and only
        // the first two are unlocked.
        Assert.Equal(new[] { "Oak", "Walnut", "Cherry" }, Find("GridFloorDesigns").transform.Cast<Transform>().Skip(1).Select(t => t.name));
        Assert.False(Locked("Oak") || Locked("Walnut"));
        // Ending a drag on Oak gives the floor Oak's material and colour after a few frames.
        run.Run("call AddFloorDesign.EndDrag @Oak", "frames 4");
        Assert.Equal("Oak", Floor.name);
        Assert.Equal(new Color(0.75f, 0.6f, 0.4f, 1), Floor.color);
        // Cherry's bundle yields no floor design, so a message shows and Oak stays; Slate reports
        // a null bundle instead.
        run.Run("call AddFloorDesign.EndDrag @Cherry", "frames 4");
        Assert.Equal("Unable to load the floor design from asset bundle!", Text("showMessage"));
        Assert.Equal("Oak", Floor.name);
        run.Run("call FloorDesignListController.CloseCategory", "call FloorDesignListController.OpenCategory @Stone", "call AddFloorDesign.EndDrag @Slate", "frames 4");
        Assert.Equal("Null asset bundle!", Text("showMessage"));
        // The locked Marble is downloaded into 3DModels on drop, becomes the floor and is saved as
        // FloorMat data.
        Assert.True(Locked("Marble"));
        run.Run("call AddFloorDesign.EndDrag @Marble", "frames 4");
        Assert.Equal("Marble", Floor.name);
        Assert.True(File.Exists(run.File("3DModels/Marble")));
        Assert.Contains(Object.FindObjectOfType<SaveDesign>().ReturnWallDatas(), w => w.wallName == "floor" && w.type == "FloorMat" && w.value == "Marble");
    }

    [Fact]
    public void MissingOrForeignListFilesAreRefused()
    {
        using var run = WithData();
        // The room objects list is deleted and the floor list holds a serialized ObjectsListData:
        // the first gives a missing-file message, and the second is logged as an unexpected type
        // and adds no category beyond the panel's one child.
        File.Delete(run.File("ListsData/RoomObjectsListDatas.txt"));
        using (var file = File.Create(run.File("ListsData/FloorDesignListDatas.txt")))
            new BinaryFormatter().Serialize(file, new ObjectsListData());
        run.Open("New");
        Assert.Equal("Room objects list data file is missing!", Text("ObjectListCanvas.showMessage"));
        Assert.Contains("Unexpected type in floor designs list data: ObjectsListData", run.Output.ToString());
        Assert.Equal(1, Find("floorCategoryContentPanel").transform.childCount);
        File.Delete(run.File("ListsData/FloorDesignListDatas.txt"));
        run.Open("New");
        Assert.Equal("Floor designs list data file is missing!", Text("AddFabricsCanvas.showMessage"));
    }

    [Fact]
    public void CatalogueListsCategoriesAndLocksMissingBundles()
    {
        using var run = OpenList("Furniture");
        // Categories come as Furniture, Decor, Openings, each labelled by its second child's text;
        // Chair and Table are unlocked, Sofa and Bench locked.
        Assert.Equal(new[] { "Furniture", "Decor", "Openings" }, Find("categoryContentPanel").transform.Cast<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal("Decor", Find("Decor").transform.GetChild(1).GetComponent<Text>().text);
        Assert.Equal(new[] { false, false, true, true }, new[] { "Chair", "Table", "Sofa", "Bench" }.Select(Locked));
        Assert.Equal("Furniture", Text("menuText"));
        // Closing the category leaves one child in the grid and sets the menu text back to
        // Objects.
        run.Run("call ListController.CloseCategory", "frames 1");
        Assert.Equal(1, Find("GridObjects").transform.childCount);
        Assert.Equal("Objects", Text("menuText"));
    }

    [Fact]
    public void LockedModelsDownloadOrOfferARetry()
    {
        using var run = OpenList("Furniture");
        // Declining closes the popup and fetches nothing; accepting for Sofa saves the bundle,
        // unlocks the item, fills the progress bar and logs addModel u1 Sofa on the server.
        run.Run("call Sofa/ObjectsDrag.OpenDownloadPopup", "call DownloadAssetObject.DownloadNo");
        Assert.False(Active("downloadConformation") || File.Exists(run.File("3DModels/Sofa")));
        run.Run("call Sofa/ObjectsDrag.OpenDownloadPopup", "call DownloadAssetObject.DownloadYes", "frames 2");
        Assert.True(File.Exists(run.File("3DModels/Sofa")) && !Locked("Sofa"));
        Assert.Contains("addModel u1 Sofa", ServerLog.ToString());
        Assert.Equal(1f, Find("downloadProgressBar").GetComponent<Image>().fillAmount);
        // Bench's download fails, and the retry popup stays after a failed retry; declining closes
        // it and its blocker and leaves no file.
        run.Run("call Bench/ObjectsDrag.OpenDownloadPopup", "call DownloadAssetObject.DownloadYes", "frames 2");
        Assert.True(Active("retryDownload") && Locked("Bench"));
        run.Run("call DownloadAssetObject.RetryDownloadYes", "frames 2");
        Assert.True(Active("retryDownload"));
        run.Run("call DownloadAssetObject.RetryDownloadNo");
        Assert.False(Active("retryDownload") || Active("stopUIInteraction"));
        Assert.False(File.Exists(run.File("3DModels/Bench")));
    }

    [Fact]
    public void NoServerAsksToCheckTheConnection()
    {
        using var run = OpenList("Furniture", serverUp: false);
        run.Run("call Sofa/ObjectsDrag.OpenDownloadPopup", "call DownloadAssetObject.DownloadYes", "frames 2");
        Assert.Equal("Check your internet connection!", Text("showMessage"));
        Assert.True(Locked("Sofa"));
    }

    [Fact]
    public void InsertedObjectsStandOnTheFloorAtTheirElevationOrInTheirWall()
    {
        using var run = OpenList("Furniture");
        // A chair at 340,180 stands at floor height -45 with x near 9.3 (compared in whole units),
        // becomes the selected object with its panel, and enables undo.
        run.Insert("Chair", "340,180");
        var chair = Assert.Single(Objects);
        Assert.Equal(-45f, chair.position.y);
        Assert.Equal(9.3f, chair.position.x, 0);
        Assert.True(chair.GetComponent<ObjectController>().thisObject && Active("objectControllerPanel"));
        Assert.True(Object.FindObjectOfType<UndoActions>().UndoButtonInteractable());

        run.Run("call ListController.OpenCategory @Decor");
        run.Insert("Shelf", "300,150");
        Assert.Equal(-22.5f, Objects[1].position.y);

        run.Run("call ListController.OpenCategory @Openings");
        // A door lands in the north wall at z 62, turned 90 degrees, with its brush under
        // tragetNorthWall; a forward ray at the door's x misses the wall collider, and one 20
        // units aside hits it.
        run.Insert("Door", "340,305");
        var door = Objects[2];
        Assert.Equal(62f, door.position.z);
        Assert.Equal(90f, door.eulerAngles.y);
        var brush = GameObject.Find("Brush_" + door.name).transform;
        Assert.Equal("tragetNorthWall", brush.parent.name);
        var wall = Find("northWall").GetComponent<MeshCollider>();
        Assert.False(wall.Raycast(new Ray(new Vector3(door.position.x, -20, 0), Vector3.forward), out _));
        Assert.True(wall.Raycast(new Ray(new Vector3(door.position.x + 20, -20, 0), Vector3.forward), out _));
    }

    [Fact]
    public void DropsOverUiOffAWallOrBeforeLoadingAreDiscarded()
    {
        using var run = OpenList("Openings");
        // A door off every wall at 340,180, a chair over UI at 100,100 and a chair whose touch
        // ends after 5 frames are all discarded, leaving no Object_ objects and no brush under the
        // north wall target.
        run.Insert("Door", "340,180");
        run.Run("call ListController.OpenCategory @Furniture");
        run.Insert("Chair", "100,100");
        run.Run("touch @Chair Began", "frames 5", "touch @Chair Ended", "frames 10");
        Assert.Empty(Objects);
        Assert.Equal(0, Find("tragetNorthWall").transform.childCount);
        Assert.DoesNotContain(Engine.objects, g => g.name.StartsWith("Object_"));
        // A bundle file of junk text must not put an exception in the output, and a later insert
        // still works.
        File.WriteAllText(run.File("3DModels/Door"), "broken");
        Assert.DoesNotContain("exception", run.Run("call ListController.OpenCategory @Openings", "touch @Door Began", "frames 8", "touch @Door Ended", "wait 4"));
        run.Run("call ListController.OpenCategory @Furniture");
        run.Insert("Chair", "340,180");
        Assert.Single(Objects);
    }

    [Fact]
    public void SavedObjectsReopenWithTheirCuts()
    {
        using var run = OpenList("Openings");
        // The window is locked, so a drop places nothing until it is downloaded.
        run.Run("touch @Window Began", "frames 8", "touch @Window Ended", "frames 2");
        Assert.Empty(Objects);
        run.Run("call Window/ObjectsDrag.OpenDownloadPopup", "call DownloadAssetObject.DownloadYes", "frames 2");
        run.Insert("Window", "330,305");
        run.Insert("Door", "425,200");
        run.Run("call ListController.OpenCategory @Furniture");
        run.Insert("Table", "300,150");
        run.Run("call SaveDesign.SaveRoom", "wait 4");
        var names = Objects.Select(t => t.name).ToArray();

        // The clone reopens the same objects in order; the door dropped at 425,200 keeps its brush
        // on the east wall, the table stands at -45 and the window's cut remains.
        run.Open("Clone");
        Assert.Equal(names, Objects.Select(t => t.name));
        Assert.Equal("tragetEastWall", GameObject.Find("Brush_" + names[1]).transform.parent.name);
        Assert.Equal(-45f, Objects[2].position.y);
        var wall = Find("northWall").GetComponent<MeshCollider>();
        Assert.False(wall.Raycast(new Ray(new Vector3(Objects[0].position.x, -30, 0), Vector3.forward), out _));
    }

    [Fact]
    public void BundleNamesOutsideTheModelsFolderAreNotReadFromDisk()
    {
        using var run = WithData(serverUp: false);
        File.Copy(run.File("3DModels/Chair"), run.File("Evil"));
        var design = new DesignDatas { version = 3, userRoomDimension = new MyVector3(12, 10, 9), roomDimension = new MyVector3(120, 100, 90), cameraPosition = new MyVector3(0, 0, -100), cameraRotation = new MyVector3(0, 0, 0), cameraZoom = 55 };
        var at = new MyVector3(0, -45, 0);
        // A valid bundle sits outside 3DModels and a saved object names it as ../Evil; reopening
        // places nothing.
        design.objectsList.Add(new ObjectDatas("Object_1", "../Evil", false, false, null, new System.Collections.Generic.List<string>(), at, at, at, at, new MyVector3(26, 26, 26)));
        Directory.CreateDirectory(run.File("demo"));
        using (var file = File.Create(run.File("demo/demo.save"))) new BinaryFormatter().Serialize(file, design);
        run.Open("Clone");
        run.Run("wait 4");
        Assert.Empty(Objects);
        Assert.False(File.Exists(run.File("3DModels/../Evil")) && File.ReadAllText(run.File("Evil")) != File.ReadAllText(run.File("3DModels/Chair")));
    }
}
