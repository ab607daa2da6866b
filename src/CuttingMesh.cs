/*
 * Makes and resizes a hatched cutting cube for each room, then carves wall meshes with it.
 * CreateBrush builds a cube named after the room and sizes it from the room's BoxCollider, and
 * ResizeBrush later finds that cube by the same name to rescale it. GetTragetWalls must run before
 * CutCube, because it caches the tagged walls and the object named Brush. CutCube subtracts that
 * brush, and then each child, from every target wall before handing the cut mesh and a new
 * collider to the matching wall.
 */
using UnityEngine;

public class CuttingMesh : MonoBehaviour
{
    public GameObject tragetWall;
    private GameObject[] walls;
    /// <summary>
    /// Source shapes to cut; the cut result of entry i is written to walls[i].
    /// </summary>
    private GameObject[] tragetWalls;

    private GameObject brush;
    private Material brushMat;

    private Material cubeMat;

    private Mesh brushMesh;

    /// <summary>
    /// Shared by the brush and the temporary cut cube; Shader.Find returns null if no shader of
    /// this name is loaded.
    /// </summary>
    private string brushShaderType = "Custom/hatch";

    //--------------brush of each room

    public void CreateBrush(GameObject roomObj)
    {
        // The cube is later placed at the room's x and z, raised by half the room height, and
        // scaled to the room's local y extent for width, its local z extent minus 0.2 for height,
        // and a fixed depth of 5. For example, localScale.z 1 and collider size.z 3 give a height
        // of 2.8 centred 1.5 up, so the brush spans 0.1 to 2.9 above the room origin. The room
        // must have a BoxCollider.
        GameObject brushObj = GameObject.CreatePrimitive(PrimitiveType.Cube);

        //위치 정하기
        brushObj.transform.position = new Vector3(0, -500, 0);
        Destroy(brushObj.GetComponent<BoxCollider>());

        //scale 정하기
        // walls width 비율 알아내기
        Vector3 tempSize = roomObj.GetComponent<BoxCollider>().size;

        //reset position
        brushObj.transform.position = new Vector3(roomObj.transform.position.x,
                                roomObj.transform.position.y + ((roomObj.transform.localScale.z * tempSize.z) / 2),
                                roomObj.transform.position.z);

        //wall 넓이랑 높이만큼.
        brushObj.transform.localScale = new Vector3(roomObj.transform.localScale.y * tempSize.y,
                (roomObj.transform.localScale.z * tempSize.z) - 0.2f, 5);

        //name 추가

        brushObj.name = "Brush_" + roomObj.name;



        //material 적용하기
        brushMat = brushObj.GetComponent<MeshRenderer>().material;
        // brushMat is overwritten on every call, so it only refers to the latest brush; reading
        // .material gives each brush its own material instance.
        brushMat.shader = Shader.Find(brushShaderType);
    }

    public void ResizeBrush(GameObject roomObj)
    {
        // Depends on the name given in CreateBrush; if no object has that name, GameObject.Find
        // returns null.
        GameObject brushObj = GameObject.Find("Brush_" + roomObj.name);

        // Only the parent's name is kept and then looked up again, so the brush must already have
        // a parent and that name must be unique in the scene.
        string brushParentObj = brushObj.transform.parent.name;

        FindObjectOfType<ObjectsAutoFit>().GetWalls(roomObj);

        Vector3 tempSize = roomObj.GetComponent<BoxCollider>().size;

        //reset scale
        brushObj.transform.parent = GameObject.Find("TragetWalls").transform;
        // The scale is set while the brush sits under TragetWalls, so it is relative to that
        // object's frame; assigning parent back keeps the world size.
        brushObj.transform.localScale = new Vector3(roomObj.transform.localScale.y * tempSize.y, (roomObj.transform.localScale.z * tempSize.z) - 0.2f, 5);
        brushObj.transform.parent = GameObject.Find(brushParentObj).transform;
    }


    //--------------cutting wall mesh script
    public void GetTragetWalls()
    {
        //get walls
        walls = GameObject.FindGameObjectsWithTag("Wall");
        // CutCube pairs the two arrays by index; the tag searches keep no order, so both are
        // sorted by name (eastWall, northWall, ... and tragetEastWall, tragetNorthWall, ...).
        tragetWalls = GameObject.FindGameObjectsWithTag("TragetWall");
        System.Array.Sort(walls, (a, b) => string.CompareOrdinal(a.name, b.name));
        System.Array.Sort(tragetWalls, (a, b) => string.CompareOrdinal(a.name, b.name));

        //get brush
        brush = GameObject.Find("Brush");
    }

    public void CutCube()
    {
        int index = 0;

        // Each target wall is cut by the cached brush and then by its own children; the final mesh
        // replaces the mesh and collider of walls[index].
        foreach (GameObject item in tragetWalls)
        {
            brushMesh = Parabox.CSG.CSG.Subtract(item, brush);

            Transform childs = item.transform;

            if (childs.childCount > 0)
            {
                GameObject tempWall = GameObject.CreatePrimitive(PrimitiveType.Cube);
                Destroy(tempWall.GetComponent<BoxCollider>());

                //place the wall in alignment
                tempWall.transform.localScale = new Vector3(1, 1, 1);

                //set material
                cubeMat = tempWall.GetComponent<MeshRenderer>().material;
                cubeMat.shader = Shader.Find(brushShaderType);

                // Reading .mesh gives the new cube its own copy of the cube mesh, which is cleared
                // and destroyed so that copy is freed before the CSG result takes its place.
                tempWall.GetComponent<MeshFilter>().mesh.Clear();
                Destroy(tempWall.GetComponent<MeshFilter>().mesh);
                tempWall.GetComponent<MeshFilter>().mesh = brushMesh;

                foreach (Transform child in childs)
                {
                    // Each pass cuts the next child out of the previous result; with children A
                    // and B this gives (wall − brush − A) − B.
                    brushMesh = Parabox.CSG.CSG.Subtract(tempWall, child.gameObject);

                    // The previous intermediate mesh is destroyed before the new one is assigned,
                    // so only the latest result remains.
                    Destroy(tempWall.GetComponent<MeshFilter>().mesh);
                    tempWall.GetComponent<MeshFilter>().mesh = brushMesh;
                }

                Destroy(walls[index].GetComponent<MeshCollider>());
                Destroy(walls[index].GetComponent<MeshFilter>().mesh);
                walls[index].GetComponent<MeshFilter>().mesh = brushMesh;
                // The old collider is removed and a fresh MeshCollider is added after the new mesh
                // is set, so the collider takes that mesh as its shape.
                walls[index].AddComponent<MeshCollider>();
                brushMesh.name = walls[index].name;

                //destroy temp wall; its last mesh is now the wall's, so it is only detached
                tempWall.GetComponent<MeshFilter>().sharedMesh = null;
                Destroy(tempWall);
            }
            else
            {
                // A wall with no children takes the single brush cut directly.
                Destroy(walls[index].GetComponent<MeshCollider>());
                Destroy(walls[index].GetComponent<MeshFilter>().mesh);
                walls[index].GetComponent<MeshFilter>().mesh = brushMesh;
                walls[index].AddComponent<MeshCollider>();
                brushMesh.name = walls[index].name;
            }

            index++;

        }

        // Frees meshes and materials that are no longer referenced after the swaps.
        Resources.UnloadUnusedAssets();
    }
}
