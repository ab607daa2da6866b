/*
 * Applies a floor material chosen by dragging a design, and runs the confirmation step for
 * downloading a design that is not yet unlocked. EnableConformMessage keeps the chosen model and
 * shows a confirmation panel above the input-blocking overlay. DownloadYes passes the model to
 * DownloadAssetObject.UnlockAsset, and DownloadNo closes both panels. EndDrag records undo data
 * for the floor, starts LoadFloorDesign and marks the design as unsaved. LoadFloorDesign reads the
 * material from a local asset bundle, or fetches the bundle over the network if that file is
 * absent.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;

public class AddFloorDesign : MonoBehaviour
{
    public GameObject gridFloorDesigns;
    public GameObject downloadConformation;
    public GameObject stopUIInteraction;
    /// <summary>
    /// Holds the model only between EnableConformMessage and DownloadYes or DownloadNo, which both
    /// clear it; calling DownloadYes first would throw on downloadModel.name.
    /// </summary>
    GameObject downloadModel;
    public Text showMessage;


    public void EnableConformMessage(GameObject model)
    {
        stopUIInteraction.SetActive(true);
        FindObjectOfType<UserGuide>().CloseUnlockFloorDesign();
        downloadConformation.SetActive(true);
        downloadModel = model;
    }

    public void DownloadYes()
    {
        // The bundle URL is a fixed remote folder followed by the model's GameObject name, the
        // same pattern LoadFloorDesign uses for textures.
        string URL = "http://3d.modelhost.example/3DModelsAndroid/" + downloadModel.name;
        downloadConformation.SetActive(false);
        StartCoroutine(FindObjectOfType<DownloadAssetObject>().UnlockAsset(URL, downloadModel));
        // Clearing is safe here because UnlockAsset already received the model as an argument.
        downloadModel = null;
    }

    public void DownloadNo()
    {
        downloadConformation.SetActive(false);
        stopUIInteraction.SetActive(false);
        downloadModel = null;
    }

    public void EndDrag(GameObject floorDesign)
    {
        string textureName = floorDesign.name;
        SaveDesign saveDesign = FindObjectOfType<SaveDesign>();
        FindObjectOfType<UserGuide>().CloseAddFloorDesign();
        // The undo entry and current wall data are stored before the coroutine starts, so undo
        // captures the floor as it was before this drag.
        FindObjectOfType<UndoActions>().SetUndoStack("EditWall", "floor");
        FindObjectOfType<UndoActions>().SetWallMaterials("floor", saveDesign.ReturnWallDatas());
        StartCoroutine(LoadFloorDesign(textureName));
        // StartCoroutine has only run LoadFloorDesign up to its first yield at this point, so this
        // call does not wait for or depend on the material loading.
        saveDesign.GetWallMaterial("floor", "FloorMat", textureName);
        saveDesign.isSaved = false;
        saveDesign.isCapture = false;
    }

    public IEnumerator LoadFloorDesign(string textureName)
    {
        // The overlay stays on for every branch, including the 3-second error waits, and is
        // switched off only at the end.
        stopUIInteraction.SetActive(true);
        GameObject floor = GameObject.Find("floor");
        string floorDesignPath = Application.persistentDataPath + "/3DModels";
        // Names listed in basicObjects are looked up one folder deeper, e.g. "X" resolves to
        // persistentDataPath/3DModels/BasicModels/X.
        if (FindObjectOfType<DownloadAssetObject>().basicObjects.Contains(textureName))
        {
            floorDesignPath += "/BasicModels";
        }
        if (File.Exists(Path.Combine(floorDesignPath, textureName)))
        {
            var bundleLoadRequest = AssetBundle.LoadFromFileAsync(Path.Combine(floorDesignPath, textureName));
            yield return bundleLoadRequest;

            var myLoadedAssetBundle = bundleLoadRequest.assetBundle;
            if (myLoadedAssetBundle != null)
            {
                var assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<Material>(textureName);
                yield return assetLoadRequest;

                var mat = assetLoadRequest.asset as Material;
                if (mat != null)
                {
                    // The bundle's material is copied and the original asset destroyed
                    // (allowDestroyingAssets true), so the floor keeps only the copy once the
                    // bundle is unloaded with false.
                    Material floorMat = Instantiate(mat);
                    DestroyImmediate(mat, true);
                    floor.GetComponent<MeshRenderer>().material = floorMat;
                }
                else
                {
                    showMessage.text = "Unable to load the floor design from asset bundle!";
                    showMessage.enabled = true;
                    yield return new WaitForSeconds(3);
                    showMessage.enabled = false;
                }
                myLoadedAssetBundle.Unload(false);
            }
            else
            {
                showMessage.text = "Null asset bundle!";
                showMessage.enabled = true;
                yield return new WaitForSeconds(3);
                showMessage.enabled = false;
            }
        }
        else
        {
            // Network fallback when no local file exists; this branch loads the material
            // synchronously with LoadAsset, unlike the async local branch.
            string URL = "http://3d.modelhost.example/3DModelsAndroid/" + textureName;
            UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(URL);
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                showMessage.text = uwr.error;
                showMessage.enabled = true;
                yield return new WaitForSeconds(3);
                showMessage.enabled = false;
            }
            else
            {
                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(uwr);
                if (bundle != null)
                {
                    Material mat = bundle.LoadAsset<Material>(textureName);
                    if (mat != null)
                    {
                        Material floorMat = Instantiate(mat);
                        DestroyImmediate(mat, true);
                        floor.GetComponent<MeshRenderer>().material = floorMat;
                    }
                    else
                    {
                        showMessage.text = "Unable to load the floor design from asset bundle!";
                        showMessage.enabled = true;
                        yield return new WaitForSeconds(3);
                        showMessage.enabled = false;
                    }
                    bundle.Unload(false);
                }
                else
                {
                    showMessage.text = "Null asset bundle!";
                    showMessage.enabled = true;
                    yield return new WaitForSeconds(3);
                    showMessage.enabled = false;
                }
            }
            uwr.Dispose();
            // Starts DownloadAssetObject.DownloadAsset for this texture after every network
            // attempt, including failed requests and null bundles.
            StartCoroutine(FindObjectOfType<DownloadAssetObject>().DownloadAsset(URL, textureName));
        }
        // Frees assets that lost their last reference, such as the destroyed bundle materials and
        // the floor's previous material.
        Resources.UnloadUnusedAssets();
        stopUIInteraction.SetActive(false);
    }
}
