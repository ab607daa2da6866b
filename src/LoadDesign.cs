/*
 * Restores a saved room design from a binary file named after the design id. LoadData builds the
 * room at its saved dimensions and places the ground. It then applies each wall's saved colour,
 * texture or floor mat, restores the camera, and loads the saved objects one by one in a coroutine
 * while advancing a loading bar. Files written in a newer format version, empty files and missing
 * files each show an exit prompt instead. HideWalls is flagged, so wall hiding can begin, only
 * when the object coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;

public class LoadDesign : MonoBehaviour
{
    [HideInInspector]
    public int version;
    public GameObject room;
    public GameObject exitUnity;
    public Text exitUnityText;
    [HideInInspector]
    public bool versionCheck = true;

    private void Awake()
    {
        version = 3;
    }

    public void LoadData(string id)
    {
        string path = Application.persistentDataPath + "/" + id + "/" + id + ".save";
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream fileStreams = File.Open(path, FileMode.Open);
            if (fileStreams.Length > 0)
            {
                DesignDatas data;
                try { data = (DesignDatas)bf.Deserialize(fileStreams); }
                catch { fileStreams.Close(); throw; }//a file that can't be read is not left open
                // Files with a version up to 3 load; the branch below catches anything newer.
                if (data.version <= version)
                {
                    Vector3 userRoomD = new Vector3(data.userRoomDimension.x, data.userRoomDimension.y, data.userRoomDimension.z);
                    Vector3 roomD = new Vector3(data.roomDimension.x, data.roomDimension.y, data.roomDimension.z);

                    GetDatas getDatas = FindObjectOfType<GetDatas>();
                    // Area is userRoomD.x times userRoomD.y; for example, 12 by 10 gives "Area:
                    // 120 sq ft".
                    getDatas.area.text = "Area: " + userRoomD.x * userRoomD.y + " sq ft";
                    // The room is created before the lookups by name below, since "Ground" and the
                    // walls are found in the scene afterwards.
                    FindObjectOfType<CreateDesign>().CreateRoom(userRoomD, roomD);
                    FindObjectOfType<SaveDesign>().GetDimensions(userRoomD, roomD);

                    GameObject ground = GameObject.Find("Ground");
                    ground.transform.position = new Vector3(ground.transform.position.x, data.groungElevation, ground.transform.position.z);

                    FindObjectOfType<DownloadAssetObject>().GetDimensions(roomD);

                    LoadWallsMaterial(data.wallsList, id);
                    // The walls stage brings the bar to 15%; LoadObjects adds the rest.
                    FindObjectOfType<loadingtext>().imageComp.fillAmount = .15f;
                    LoadCamera(data.cameraPosition, data.cameraRotation, data.cameraZoom);
                    StartCoroutine(LoadObjects(data.objectsList));
                }
                else if (data.version > version)
                {
                    exitUnityText.text = "To edit/view this design, you need to update the app!";
                    versionCheck = false;
                    exitUnity.SetActive(true);
                }
            }
            else
            {
                exitUnity.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 120);
                exitUnityText.text = "Unable to load the design file.";
                versionCheck = false;
                exitUnity.SetActive(true);
            }
            fileStreams.Close();
        }
        else
        {
            exitUnity.GetComponent<RectTransform>().sizeDelta = new Vector2(480, 120);
            exitUnityText.text = "Unable to load the design file. Try later.";
            versionCheck = false;
            exitUnity.SetActive(true);
        }
        // Runs on every path, including the failure paths.
        FindObjectOfType<SaveDesign>().isSaved = true;
    }

    public void Exit()
    {
        // Android only: calls goBack on the Unity player's current activity.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("goBack");
    }

    void LoadCamera(MyVector3 cameraPosition, MyVector3 cameraRotation, float cameraZoom)
    {
        Camera.main.transform.position = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z);
        Camera.main.transform.rotation = Quaternion.Euler(cameraRotation.x, cameraRotation.y, cameraRotation.z);
        // The saved zoom is applied as the field of view.
        Camera.main.fieldOfView = cameraZoom;
    }

    public void LoadWallsMaterial(List<WallDatas> wallsList, string id)
    {
        // SaveDesign receives the saved wall data before any material changes.
        FindObjectOfType<SaveDesign>().GetPreviousWallMaterial(wallsList);

        foreach (WallDatas item in wallsList)
        {
            GameObject targetWall = GameObject.Find(item.wallName);
            Material tempMaterial = targetWall.GetComponent<MeshRenderer>().material;
            tempMaterial.shader = Shader.Find("Legacy Shaders/Specular");
            // Both material branches below rename the material to the wall name, so a texture is
            // destroyed only if this method assigned it earlier; other textures are left in place.
            if (tempMaterial.mainTexture != null && tempMaterial.name == item.wallName)
            {
                DestroyImmediate(tempMaterial.mainTexture, true);
            }
            if (item.type == "Color")
            {
                tempMaterial.color = Color.white;
                // The value holds four comma-separated components: red, green, blue and alpha.
                string[] c = item.value.Split(',');
                CultureInfo invariant = CultureInfo.InvariantCulture;//ApplyColor writes the values so.
                Color tempColor = new Color(float.Parse(c[0], invariant), float.Parse(c[1], invariant), float.Parse(c[2], invariant), float.Parse(c[3], invariant));
                tempMaterial.mainTexture = null;
                tempMaterial.name = item.wallName;
                tempMaterial.color = tempColor;
                tempMaterial.SetColor("_SpecColor", tempColor);
                tempMaterial.SetFloat("_Shininess", .01f);
            }
            else if (item.type == "Texture")
            {
                if (item.wallName == "floor")
                {
                    Vector3 tragetScale = targetWall.transform.localScale;
                    // The floor texture tiles once per 20 units of scale; for example, scale 40 by
                    // 30 gives 2 by 1.5 repeats.
                    tempMaterial.mainTextureScale = new Vector2(tragetScale.x / 20, tragetScale.y / 20);
                }
                string imagePath = Application.persistentDataPath + @"/" + id + "/" + item.wallName + ".jpg";
                tempMaterial.color = Color.white;
                tempMaterial.SetColor("_SpecColor", Color.white);
                tempMaterial.SetFloat("_Shininess", .0078125f);
                // A missing image gives a null texture, which leaves the wall plain white.
                tempMaterial.mainTexture = FindObjectOfType<LoadTexture>().ReadTexture(imagePath);
                tempMaterial.name = item.wallName;
            }
            else if (item.type == "FloorMat")
            {
                // The floor mat loads in its own coroutine and is not awaited.
                StartCoroutine(FindObjectOfType<AddFloorDesign>().LoadFloorDesign(item.value));
            }
        }
        Resources.UnloadUnusedAssets();
    }

    IEnumerator LoadObjects(List<ObjectDatas> objectList)
    {
        loadingtext loadingText = FindObjectOfType<loadingtext>();
        if (objectList.Count > 0)
        {
            FindObjectOfType<UserGuide>().SetCloneSelectObject();
            DownloadAssetObject downloadAssetObject = FindObjectOfType<DownloadAssetObject>();
            FindObjectOfType<CuttingMesh>().GetTragetWalls();
            // Each object adds this amount twice, so all objects together add 0.75, taking the bar
            // from 0.15 to 0.9 before it is set to 0.91.
            float fillAmount = .375f / objectList.Count;

            // Waits one second before the first object.
            yield return new WaitForSeconds(1);
            foreach (ObjectDatas objectData in objectList)
            {
                // Objects load strictly in order; each one waits for the previous load coroutine
                // and its mesh cut.
                yield return StartCoroutine(downloadAssetObject.LoadRoomObject(objectData));
                loadingText.imageComp.fillAmount += fillAmount;
                FindObjectOfType<CuttingMesh>().CutCube();
                loadingText.imageComp.fillAmount += fillAmount;
            }
        }
        else
        {
            for (float i = 16; i <= 91; i += .01f)
            {
                FindObjectOfType<loadingtext>().imageComp.fillAmount = i / 100;
            }
        }
        // Lets HideWalls.Update start acting on the walls.
        FindObjectOfType<HideWalls>().loadObjectsSuccess = true;
        loadingText.imageComp.fillAmount = .91f;
    }
}
