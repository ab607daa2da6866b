/*
 * Builds a box-shaped room of six cube primitives from a size vector, and later resizes it.
 * CreateRoom makes four visible walls under room. Each wall gets a mesh from a CSG subtraction of
 * a Brush cube from a matching slab kept under tragetWalls. The floor and ceiling stay plain
 * scaled cubes. ResizeRoom finds the pieces again by the names CreateRoom gives them, so it must
 * run after CreateRoom; it moves the walls, rescales the slabs, floor and ceiling, then calls on
 * other scene components in a fixed order.
 */
using UnityEngine;
using Parabox.CSG;
using UnityEngine.UI;

public class CreateDesign : MonoBehaviour
{
    /// <summary>
    /// Parent of the six visible surfaces built by CreateRoom.
    /// </summary>
    public GameObject room;
    /// <summary>
    /// Parent of the four wall slabs and the Brush cube; every slab is placed at the world origin,
    /// so they overlap there.
    /// </summary>
    public GameObject tragetWalls;
    public GameObject directionalLight;
    /// <summary>
    /// Moved under the floor whenever the room is built or resized.
    /// </summary>
    public GameObject ground;
    /// <summary>
    /// roomDimension.x sets the interior span along world z, y the span along world x, and z the
    /// vertical span; userRoomDimension is only passed on to the UI limit and slider setup.
    /// </summary>
    public void CreateRoom(Vector3 userRoomDimension, Vector3 roomDimension)
    {
        directionalLight.SetActive(true);

        // Centre offsets for 4-unit-thick panels: adding 4 and halving puts each panel's inner
        // face at half the interior span. Example: x = 10 gives width 7, so the north panel runs
        // from z 5 to 9.
        float width = (roomDimension.x + 4) / 2f;
        float height = (roomDimension.y + 4) / 2f;
        float depth = (roomDimension.z + 4) / 2f;

        // Adding 8 lets a wall reach the outer faces of the two panels it meets: y = 6 gives 14,
        // spanning x = ±7, which is the east/west centre ±5 plus half their thickness. The
        // vertical size is the bare z because walls fit between the inner faces of the floor and
        // ceiling.
        float tragetWidth = roomDimension.x + 8;
        float tragetHeight = roomDimension.y + 8;
        float tragetDepth = roomDimension.z;
        float tragetThickness = 4;

        FindObjectOfType<UICanvasController>().GetLimits(userRoomDimension, roomDimension);
        FindObjectOfType<TransformObject>().SliderSetting(userRoomDimension);

        GameObject northWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject eastWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject southWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject westWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject ceiling = GameObject.CreatePrimitive(PrimitiveType.Cube);

        // Walls drop their box colliders because each gets a MeshCollider shaped by its CSG mesh
        // below; the floor and ceiling keep theirs.
        Destroy(northWall.GetComponent<BoxCollider>());
        Destroy(eastWall.GetComponent<BoxCollider>());
        Destroy(southWall.GetComponent<BoxCollider>());
        Destroy(westWall.GetComponent<BoxCollider>());

        GameObject tragetNorthWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject tragetEastWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject tragetSouthWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject tragetWestWall = GameObject.CreatePrimitive(PrimitiveType.Cube);

        Destroy(tragetNorthWall.GetComponent<BoxCollider>());
        Destroy(tragetEastWall.GetComponent<BoxCollider>());
        Destroy(tragetSouthWall.GetComponent<BoxCollider>());
        Destroy(tragetWestWall.GetComponent<BoxCollider>());

        // At zero scale the brush encloses no volume, so each first subtraction leaves its slab's
        // plain box shape.
        GameObject brush = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(brush.GetComponent<BoxCollider>());
        brush.transform.position = new Vector3(0f, 0f, 0f);
        brush.transform.localScale = new Vector3(0f, 0f, 0f);
        brush.name = "Brush";
        brush.transform.parent = tragetWalls.transform;
        Material newMatWall = brush.GetComponent<MeshRenderer>().material;
        newMatWall.shader = Shader.Find("Custom/hatch");

        //define walls & set tags

        northWall.transform.parent = room.transform;
        // Scale stays 1 because the wall's size comes from the slab's scale baked into the
        // subtracted mesh; a 180 degree yaw turns the north wall to face the room from +z.
        northWall.transform.position = new Vector3(0f, 0f, width);
        northWall.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        northWall.transform.localScale = new Vector3(1f, 1f, 1f);
        northWall.name = "northWall";
        northWall.tag = "Wall";

        tragetNorthWall.transform.parent = tragetWalls.transform;
        tragetNorthWall.transform.position = new Vector3(0f, 0f, 0f);
        // North and south slabs are tragetHeight wide because they run along world x, between the
        // east and west walls.
        tragetNorthWall.transform.localScale = new Vector3(tragetHeight, tragetDepth, tragetThickness);
        tragetNorthWall.name = "tragetNorthWall";
        tragetNorthWall.tag = "TragetWall";
        Material materialNorthWall = tragetNorthWall.GetComponent<MeshRenderer>().material;
        materialNorthWall.shader = Shader.Find("Custom/hatch");

        //apply subtracted mesh to the wall
        Mesh northWallMesh = CSG.Subtract(tragetNorthWall, brush);
        // The mesh is assigned before the MeshCollider is added so that the new collider takes
        // this mesh from the MeshFilter.
        northWall.GetComponent<MeshFilter>().mesh = northWallMesh;
        northWallMesh.name = "northWall";
        northWall.AddComponent<MeshCollider>();

        //change material by color
        FindObjectOfType<ApplyColor>().ChangeColor("northWall", Color.white);

        // add outline
        northWall.AddComponent<cakeslice.OutLine>();
        // The outline is attached switched off, with colour index 1.
        northWall.GetComponent<cakeslice.OutLine>().enabled = false;
        northWall.GetComponent<cakeslice.OutLine>().color = 1;

        eastWall.transform.parent = room.transform;
        // The -90 degree yaw turns the slab's length to world z, where tragetWidth (x + 8) reaches
        // the outer faces of the north and south walls.
        eastWall.transform.position = new Vector3(height, 0f, 0f);
        eastWall.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        eastWall.transform.localScale = new Vector3(1f, 1f, 1f);
        eastWall.name = "eastWall";
        eastWall.tag = "Wall";

        tragetEastWall.transform.parent = tragetWalls.transform;
        tragetEastWall.transform.position = new Vector3(0f, 0f, 0f);
        tragetEastWall.transform.localScale = new Vector3(tragetWidth, tragetDepth, tragetThickness);
        tragetEastWall.name = "tragetEastWall";
        tragetEastWall.tag = "TragetWall";
        Material materialEastWall = tragetEastWall.GetComponent<MeshRenderer>().material;
        materialEastWall.shader = Shader.Find("Custom/hatch");

        Mesh eastWallMesh = CSG.Subtract(tragetEastWall, brush);
        eastWall.GetComponent<MeshFilter>().mesh = eastWallMesh;
        eastWallMesh.name = "eastWall";
        eastWall.AddComponent<MeshCollider>();
        FindObjectOfType<ApplyColor>().ChangeColor("eastWall", Color.white);
        eastWall.AddComponent<cakeslice.OutLine>();
        eastWall.GetComponent<cakeslice.OutLine>().enabled = false;
        eastWall.GetComponent<cakeslice.OutLine>().color = 1;

        southWall.transform.parent = room.transform;
        // With no rotation the south wall faces the room from -z, mirroring the north wall.
        southWall.transform.position = new Vector3(0f, 0f, -width);
        southWall.transform.localScale = new Vector3(1f, 1f, 1f);
        southWall.name = "southWall";
        southWall.tag = "Wall";

        tragetSouthWall.transform.parent = tragetWalls.transform;
        tragetSouthWall.transform.position = new Vector3(0f, 0f, 0f);
        tragetSouthWall.transform.localScale = new Vector3(tragetHeight, tragetDepth, tragetThickness);
        tragetSouthWall.name = "tragetSouthWall";
        tragetSouthWall.tag = "TragetWall";
        Material materialSouthWall = tragetSouthWall.GetComponent<MeshRenderer>().material;
        materialSouthWall.shader = Shader.Find("Custom/hatch");

        Mesh southWallMesh = CSG.Subtract(tragetSouthWall, brush);
        southWall.GetComponent<MeshFilter>().mesh = southWallMesh;
        southWallMesh.name = "southWall";
        southWall.AddComponent<MeshCollider>();
        FindObjectOfType<ApplyColor>().ChangeColor("southWall", Color.white);
        southWall.AddComponent<cakeslice.OutLine>();
        southWall.GetComponent<cakeslice.OutLine>().enabled = false;
        southWall.GetComponent<cakeslice.OutLine>().color = 1;

        westWall.transform.parent = room.transform;
        // Mirrors the east wall at -height, with the opposite yaw.
        westWall.transform.position = new Vector3(-height, 0f, 0f);
        westWall.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        westWall.transform.localScale = new Vector3(1f, 1f, 1f);
        westWall.name = "westWall";
        westWall.tag = "Wall";

        tragetWestWall.transform.parent = tragetWalls.transform;
        tragetWestWall.transform.position = new Vector3(0f, 0f, 0f);
        tragetWestWall.transform.localScale = new Vector3(tragetWidth, tragetDepth, tragetThickness);
        tragetWestWall.name = "tragetWestWall";
        tragetWestWall.tag = "TragetWall";
        Material materialWestWall = tragetWestWall.GetComponent<MeshRenderer>().material;
        materialWestWall.shader = Shader.Find("Custom/hatch");

        Mesh westWallMesh = CSG.Subtract(tragetWestWall, brush);
        westWall.GetComponent<MeshFilter>().mesh = westWallMesh;
        westWallMesh.name = "westWall";
        westWall.AddComponent<MeshCollider>();
        FindObjectOfType<ApplyColor>().ChangeColor("westWall", Color.white);
        westWall.AddComponent<cakeslice.OutLine>();
        westWall.GetComponent<cakeslice.OutLine>().enabled = false;
        westWall.GetComponent<cakeslice.OutLine>().color = 1;

        floor.transform.parent = room.transform;
        // The floor's scale applies in its own frame, so the 90 degree pitch turns its 4-unit
        // local z into thickness along world y. It then covers the full (y + 8) by (x + 8) outer
        // footprint.
        floor.transform.position = new Vector3(0f, -depth, 0f);
        floor.transform.rotation = Quaternion.Euler(90f, 180f, 0f);
        floor.transform.localScale = new Vector3(tragetHeight, tragetWidth, tragetThickness);
        floor.name = "floor";
        // The floor alone is tinted mid grey; every other surface is set to white.
        FindObjectOfType<ApplyColor>().ChangeColor("floor", new Color(0.5f, 0.5f, 0.5f, 1f));
        floor.AddComponent<cakeslice.OutLine>();
        floor.GetComponent<cakeslice.OutLine>().enabled = false;
        floor.GetComponent<cakeslice.OutLine>().color = 1;

        ceiling.transform.parent = room.transform;
        ceiling.transform.position = new Vector3(0f, depth, 0f);
        ceiling.transform.rotation = Quaternion.Euler(-90f, 180f, 0f);
        ceiling.transform.localScale = new Vector3(tragetHeight, tragetWidth, tragetThickness);
        ceiling.name = "ceiling";
        FindObjectOfType<ApplyColor>().ChangeColor("ceiling", Color.white);
        ceiling.AddComponent<cakeslice.OutLine>();
        ceiling.GetComponent<cakeslice.OutLine>().enabled = false;
        ceiling.GetComponent<cakeslice.OutLine>().color = 1;

        // Called only after all six surfaces are named, tagged and parented.
        FindObjectOfType<HideWalls>().GetWalls();

        // Puts the ground at the floor's underside, with depth as the floor centre and 2 as half
        // its thickness. Example: z = 3 gives depth 3.5 and ground y = -5.5.
        ground.transform.position = new Vector3(ground.transform.position.x, -(depth) - 2f, ground.transform.position.z);
    }

    /// <summary>
    /// Uses the same formulas as CreateRoom so the pieces line up again. The visible walls are only
    /// moved, and their meshes are not rebuilt here; the slabs, floor and ceiling are rescaled.
    /// </summary>
    public void ResizeRoom(Vector3 RoomDimension)
    {
        float width = (RoomDimension.x + 4) / 2f;
        float height = (RoomDimension.y + 4) / 2f;
        float depth = (RoomDimension.z + 4) / 2f;

        float tragetWidth = RoomDimension.x + 8;
        float tragetHeight = RoomDimension.y + 8;
        float tragetDepth = RoomDimension.z;
        float tragetThickness = 4;

        // GameObject.Find returns only active objects, so every named surface and slab must exist
        // and be active here, or the transform calls below throw.
        GameObject northWall = GameObject.Find("northWall");
        GameObject eastWall = GameObject.Find("eastWall");
        GameObject southWall = GameObject.Find("southWall");
        GameObject westWall = GameObject.Find("westWall");
        GameObject floor = GameObject.Find("floor");
        GameObject ceiling = GameObject.Find("ceiling");

        GameObject tragetNorthWall = GameObject.Find("tragetNorthWall");
        GameObject tragetEastWall = GameObject.Find("tragetEastWall");
        GameObject tragetSouthWall = GameObject.Find("tragetSouthWall");
        GameObject tragetWestWall = GameObject.Find("tragetWestWall");

        // Called before the slabs get their new sizes; CutCube is called only after all of them
        // are rescaled.
        FindObjectOfType<CuttingMesh>().GetTragetWalls();

        northWall.transform.position = new Vector3(0f, 0f, width);
        tragetNorthWall.transform.localScale = new Vector3(tragetHeight, tragetDepth, tragetThickness);

        eastWall.transform.position = new Vector3(height, 0f, 0f);
        tragetEastWall.transform.localScale = new Vector3(tragetWidth, tragetDepth, tragetThickness);

        southWall.transform.position = new Vector3(0f, 0f, -width);
        tragetSouthWall.transform.localScale = new Vector3(tragetHeight, tragetDepth, tragetThickness);

        westWall.transform.position = new Vector3(-height, 0f, 0f);
        tragetWestWall.transform.localScale = new Vector3(tragetWidth, tragetDepth, tragetThickness);

        floor.transform.position = new Vector3(0f, -depth, 0f);
        floor.transform.localScale = new Vector3(tragetHeight, tragetWidth, tragetThickness);

        ceiling.transform.position = new Vector3(0f, depth, 0f);
        ceiling.transform.localScale = new Vector3(tragetHeight, tragetWidth, tragetThickness);

        // Runs after every surface and slab has its new position and size.
        FindObjectOfType<DownloadAssetObject>().ResetPosition();
        FindObjectOfType<CuttingMesh>().CutCube();

        FindObjectOfType<HideWalls>().GetLimits();

        ground.transform.position = new Vector3(ground.transform.position.x, -(depth) - 2f, ground.transform.position.z);

        // The camera is reset last, once the room has its final size.
        FindObjectOfType<UICanvasController>().CameraReset();
    }

}
