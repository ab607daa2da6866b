/*
 * Hides whichever of the four room walls the main camera has moved past, together with the room
 * objects attached to that wall. GetWalls must run first: it caches the walls and works out the X
 * and Z thresholds. Update does nothing until both that and LoadDesign's object loading have set
 * their success flags. Each frame, Update compares the camera position with the thresholds and
 * toggles wall renderers only when a threshold is crossed. It then copies each wall's renderer
 * state onto its collider, which CheckHideObjectWithWall reads to decide whether a newly placed
 * object should start hidden.
 */
using System;
using UnityEngine;

public class HideWalls : MonoBehaviour
{
    Vector3 camPosition;
    GameObject autoFitObject;
    GameObject northWall;
    GameObject eastWall;
    GameObject southWall;
    GameObject westWall;
    bool createWallSuccess;
    /// <summary>
    /// True while the matching wall is visible and can still be hidden; the flag flips on each
    /// change, so renderers are touched only on the frame a threshold is crossed, not every frame.
    /// </summary>
    bool hideNorthWall = true;
    bool hideEastWall = true;
    bool hideSouthWall = true;
    bool hideWestWall = true;
    [HideInInspector]
    public bool loadObjectsSuccess;
    /// <summary>
    /// Camera thresholds from GetLimits: zLimit serves the north and south walls, xLimit the east
    /// and west walls.
    /// </summary>
    int zLimit;
    int xLimit;

    public void GetWalls()
    {
        northWall = GameObject.Find("northWall");
        eastWall = GameObject.Find("eastWall");
        southWall = GameObject.Find("southWall");
        westWall = GameObject.Find("westWall");
        // Marks the cached walls as usable; Update and HideWallWithOutline check this before
        // touching them.
        createWallSuccess = true;
        GetLimits();
    }

    public void GetLimits()
    {
        // Half the wall's X scale, rounded up, minus 4; for example, scale 20 gives 10 - 4 = 6 and
        // scale 15 gives 8 - 4 = 4. The east wall's length bounds Z and the north wall's length
        // bounds X.
        zLimit = Mathf.CeilToInt(GameObject.Find("tragetEastWall").transform.localScale.x / 2) - 4;
        xLimit = Mathf.CeilToInt(GameObject.Find("tragetNorthWall").transform.localScale.x / 2) - 4;
    }

    void Update()
    {
        if (createWallSuccess && loadObjectsSuccess)
        {
            camPosition = Camera.main.transform.localPosition;
            // North is positive Z; with zLimit 6, z = 7 hides the wall, and it stays hidden until
            // z drops below 6.
            if (camPosition.z >= zLimit && hideNorthWall)
            {
                northWall.GetComponent<MeshRenderer>().enabled = false;
                HideAutoFitObjects("tragetNorthWall", false);
                hideNorthWall = false;
            }
            else if (camPosition.z < zLimit && !hideNorthWall)
            {
                northWall.GetComponent<MeshRenderer>().enabled = true;
                HideAutoFitObjects("tragetNorthWall", true);
                hideNorthWall = true;
            }
            // South mirrors north at -zLimit, so the two can never both be hidden while zLimit is
            // positive.
            if (camPosition.z <= -zLimit && hideSouthWall)
            {
                southWall.GetComponent<MeshRenderer>().enabled = false;
                HideAutoFitObjects("tragetSouthWall", false);
                hideSouthWall = false;
            }
            else if (camPosition.z > -zLimit && !hideSouthWall)
            {
                southWall.GetComponent<MeshRenderer>().enabled = true;
                HideAutoFitObjects("tragetSouthWall", true);
                hideSouthWall = true;
            }
            // East and west use xLimit the same way on the X axis.
            if (camPosition.x >= xLimit && hideEastWall)
            {
                eastWall.GetComponent<MeshRenderer>().enabled = false;
                HideAutoFitObjects("tragetEastWall", false);
                hideEastWall = false;
            }
            else if (camPosition.x < xLimit && !hideEastWall)
            {
                eastWall.GetComponent<MeshRenderer>().enabled = true;
                HideAutoFitObjects("tragetEastWall", true);
                hideEastWall = true;
            }
            if (camPosition.x <= -xLimit && hideWestWall)
            {
                westWall.GetComponent<MeshRenderer>().enabled = false;
                HideAutoFitObjects("tragetWestWall", false);
                hideWestWall = false;
            }
            else if (camPosition.x > -xLimit && !hideWestWall)
            {
                westWall.GetComponent<MeshRenderer>().enabled = true;
                HideAutoFitObjects("tragetWestWall", true);
                hideWestWall = true;
            }
            // Colliders follow renderers, so a hidden wall is not hit by raycasts or collisions,
            // and CheckHideObjectWithWall can read the hidden state from the collider.
            northWall.GetComponent<MeshCollider>().enabled = northWall.GetComponent<MeshRenderer>().enabled;
            eastWall.GetComponent<MeshCollider>().enabled = eastWall.GetComponent<MeshRenderer>().enabled;
            southWall.GetComponent<MeshCollider>().enabled = southWall.GetComponent<MeshRenderer>().enabled;
            westWall.GetComponent<MeshCollider>().enabled = westWall.GetComponent<MeshRenderer>().enabled;
        }
    }

    void HideAutoFitObjects(string wallName, bool val)
    {
        // The target wall's children are marker objects with underscore-separated names, and each
        // one names the real object it belongs to.
        Transform tempTargetWallData = GameObject.Find(wallName).transform;
        if (tempTargetWallData.childCount > 0)
        {
            foreach (Transform tempAutoFitobject in tempTargetWallData)
            {
                // Parts 1 to 3 rebuild the object's name, so "Brush_a_b_c" gives "a_b_c"; a marker
                // with fewer than four parts throws, and any parts after the fourth are dropped.
                string[] tempObjectName = tempAutoFitobject.gameObject.name.Split('_');
                string tempName = tempObjectName[1] + "_" + tempObjectName[2] + "_" + tempObjectName[3];
                autoFitObject = GameObject.Find(tempName);
                autoFitObject.GetComponent<MeshRenderer>().enabled = val;
                autoFitObject.GetComponent<MeshCollider>().enabled = val;
                autoFitObject.GetComponent<BoxCollider>().enabled = val;
                // The controller's own hide step is called only when hiding, and only when its
                // thisObject flag is set.
                if (!val && autoFitObject.GetComponent<ObjectController>().thisObject)
                {
                    autoFitObject.GetComponent<ObjectController>().HideObjectWithWall();
                }
            }
        }
    }

    public void CheckHideObjectWithWall(GameObject roomObj)
    {
        // The object's marker is found by its "Brush_" name, and the marker's parent tells which
        // wall the object is attached to.
        string wallName = GameObject.Find("Brush_" + roomObj.name).transform.parent.gameObject.name;
        switch (wallName)
        {
            case "tragetNorthWall":
                // A disabled wall collider means Update has hidden that wall, so the object starts
                // hidden too; a parent name matching no wall leaves the object unchanged.
                if (!northWall.GetComponent<MeshCollider>().enabled)
                {
                    roomObj.GetComponent<MeshRenderer>().enabled = false;
                    roomObj.GetComponent<MeshCollider>().enabled = false;
                    roomObj.GetComponent<BoxCollider>().enabled = false;
                }
                break;
            case "tragetEastWall":
                if (!eastWall.GetComponent<MeshCollider>().enabled)
                {
                    roomObj.GetComponent<MeshRenderer>().enabled = false;
                    roomObj.GetComponent<MeshCollider>().enabled = false;
                    roomObj.GetComponent<BoxCollider>().enabled = false;
                }
                break;
            case "tragetSouthWall":
                if (!southWall.GetComponent<MeshCollider>().enabled)
                {
                    roomObj.GetComponent<MeshRenderer>().enabled = false;
                    roomObj.GetComponent<MeshCollider>().enabled = false;
                    roomObj.GetComponent<BoxCollider>().enabled = false;
                }
                break;
            case "tragetWestWall":
                if (!westWall.GetComponent<MeshCollider>().enabled)
                {
                    roomObj.GetComponent<MeshRenderer>().enabled = false;
                    roomObj.GetComponent<MeshCollider>().enabled = false;
                    roomObj.GetComponent<BoxCollider>().enabled = false;
                }
                break;
        }
    }

    public void HideWallWithOutline(bool val)
    {
        if (createWallSuccess)
        {
            // Does nothing before GetWalls; a false val removes the outline and restores the
            // specular shader.
            northWall.GetComponent<cakeslice.OutLine>().enabled = val;
            eastWall.GetComponent<cakeslice.OutLine>().enabled = val;
            southWall.GetComponent<cakeslice.OutLine>().enabled = val;
            westWall.GetComponent<cakeslice.OutLine>().enabled = val;
            if (val)
            {
                // Reading .material gives each renderer its own material instance, so the shader
                // swap does not change other objects that share the asset.
                northWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Custom/hatch");
                eastWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Custom/hatch");
                southWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Custom/hatch");
                westWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Custom/hatch");
            }
            else
            {
                northWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Legacy Shaders/Specular");
                eastWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Legacy Shaders/Specular");
                southWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Legacy Shaders/Specular");
                westWall.GetComponent<MeshRenderer>().material.shader = Shader.Find("Legacy Shaders/Specular");
            }
        }
    }
}
