/********************************************************************************/
//  File Name:           ApplyImage.cs
//  Description:         This script applies image to the pre-assigned wall
/********************************************************************************/

using UnityEngine;
using UnityEngine.UI;

public class ApplyImage : MonoBehaviour
{
    public GameObject imageBox;
    public GameObject bucket;

    private SaveDesign saveDesign;
    private LoadTexture loadTexture;

    /// <summary>
    /// id is static, so the value passed to GetID is shared by every ApplyImage instance. It names
    /// the folder under persistentDataPath that both ChangeImage and LoadCameraImage read and
    /// write.
    /// </summary>
    private static string id;

    /// <summary>
    /// ChangeImage and LoadCameraImage use these cached references, so they must not run before
    /// Start.
    /// </summary>
    private void Start()
    {
        saveDesign = FindObjectOfType<SaveDesign>();
        loadTexture = FindObjectOfType<LoadTexture>();
    }

    public void GetID(string Id)
    {
        id = Id;
    }

    /// <summary>
    /// Copies the captured cameraImage.jpg to WallName.jpg and uses that file as the wall texture.
    /// If the camera image cannot be read, only the floor tiling and the asset unload take place.
    /// </summary>
    public void ChangeImage(string WallName)
    {
        string path = Application.persistentDataPath + "/" + id + "/";

        GameObject wall = GameObject.Find(WallName);
        Material material = wall.GetComponent<MeshRenderer>().material;

        if (WallName == "floor")
        {
            Vector3 floorScale = wall.transform.localScale;
            // The floor repeats its texture once per 20 units of scale; for example, a scale of 40
            // by 60 gives tiling of 2 by 3.
            material.mainTextureScale = new Vector2(floorScale.x / 20f, floorScale.y / 20f);
        }

        //Loading new texture and applying to the wall
        Texture2D texture2D = loadTexture.ReadWallTexture(path + "cameraImage.jpg");
        if (texture2D != null)
        {
            if (material.mainTexture != null)
            {
                // A texture is destroyed only when the material already carries this wall's name,
                // which ApplyColor and this method both set. Textures on materials with other
                // names are kept.
                if(material.name == WallName)
                {
                    DestroyImmediate(material.mainTexture, true);
                }
            }

            material.shader = Shader.Find("Legacy Shaders/Specular");
            material.color = Color.white;
            material.SetColor("_SpecColor", Color.white);
            material.SetFloat("_Shininess", 0.078125f);
            material.name = WallName;

            saveDesign.GetWallMaterial(WallName, "Texture", WallName);
            saveDesign.isSaved = false;
            saveDesign.isCapture = false;

            // The image is written to WallName.jpg and read back from that file. The wall then
            // shows the same file whose name was just recorded through GetWallMaterial.
            loadTexture.WriteTexture(texture2D, path + WallName + ".jpg", 50);
            material.mainTexture = loadTexture.ReadTexture(path + WallName + ".jpg");
        }
        // This frees assets that nothing references any more, such as a texture that was just
        // replaced.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// name is the capture result string, and only "captureSuccess" reloads the previews. Every
    /// call, whatever the result, re-enables the wall edit options at the end.
    /// </summary>
    public void LoadCameraImage(string name)
    {
        //Loading the image of captured by android app
        if (name == "captureSuccess")
        {
            string cameraImagePath = Application.persistentDataPath + "/" + id + "/cameraImage.jpg";

            // The textures of the old sprites are destroyed before a new image is loaded, so
            // earlier previews are not kept in memory.
            if (imageBox.GetComponent<Image>().sprite != null)
            {
                Destroy(imageBox.GetComponent<Image>().sprite.texture);
            }

            if (bucket.GetComponent<Image>().sprite != null)
            {
                Destroy(bucket.GetComponent<Image>().sprite.texture);
            }

            Sprite sprite = loadTexture.LoadNewSprite(cameraImagePath);
            if(sprite != null)
            {
                // A light grey tint marks a loaded preview. The darker grey in the else branch
                // marks that no image could be loaded, and both sprites are cleared there.
                imageBox.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
                bucket.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
                bucket.GetComponent<Image>().sprite = sprite;
                imageBox.GetComponent<Image>().sprite = sprite;
                imageBox.GetComponent<Image>().sprite.name = "cameraImage";
            }
            else
            {
                imageBox.GetComponent<Image>().sprite = null;
                bucket.GetComponent<Image>().sprite = null;
                bucket.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                imageBox.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
        }
        FindObjectOfType<UserGuide>().EditWallOptions(true);
    }

    /// <summary>
    /// Calls the imageCapture method on the current Android activity, so this works only when
    /// running as an Android player.
    /// </summary>
    public void OpenCamera()
    {
        AndroidJavaClass jcl_unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jcl_activity = jcl_unity.GetStatic<AndroidJavaObject>("currentActivity");
        jcl_activity.Call("imageCapture");
    }
}
