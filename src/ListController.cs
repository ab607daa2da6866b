/*
 * Builds the furniture browser UI. On start it reads a binary catalogue that maps category names
 * to object names, passes the catalogue's per-object lists to DownloadAssetObject, and creates one
 * button per category. OpenCategory fills the object panel with a thumbnail for each object in the
 * chosen category and marks those whose model file is not on disk. It also tells UserGuide where
 * the first present item and the first missing item sit. CloseCategory tears that panel down
 * again. In both content panels, child 0 is a placeholder that the item loops skip.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;

public class ListController : MonoBehaviour
{
    public Text menuText;
    public Text showMessage;
    public GameObject categoryContentPanel;
    public GameObject objectContentPanel;
    public GameObject categoryPrefab;
    public GameObject objectPrefab;
    public GameObject objectListPanel;
    public GameObject closeList;
    public GameObject categoryBack;
    GameObject newCategory;
    GameObject newFurniture;
    public Scrollbar categoryScroll;
    public Scrollbar objectScroll;

    /// <summary>
    /// Maps each category name to its object names; Start replaces it wholesale with the
    /// catalogue's dictionary.
    /// </summary>
    Dictionary<string, List<string>> objectsByCategory = new Dictionary<string, List<string>>();
    /// <summary>
    /// Category names in the order their buttons are created.
    /// </summary>
    List<string> objectCategory = new List<string>();
    /// <summary>
    /// Object names of the open category, filled by TryGetValue in OpenCategory.
    /// </summary>
    List<string> objectList = new List<string>();

    private void Start()
    {
        string tempPath = Application.persistentDataPath + "/ListsData/RoomObjectsListDatas.txt";
        string tempThumbnailPath = Application.persistentDataPath + "/ListsData/ObjectCategory/";
        LoadTexture tempLTexture = FindObjectOfType<LoadTexture>();

        if (File.Exists(tempPath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            ObjectsListData data;
            using (FileStream fileStreams = File.Open(tempPath, FileMode.Open))
                data = (ObjectsListData)bf.Deserialize(fileStreams);

            objectsByCategory = data.ObjectsList;
            objectCategory = data.objectsCategory;

            DownloadAssetObject tempObject = FindObjectOfType<DownloadAssetObject>();
            // These four lists are only passed on; this class never reads them.
            tempObject.canChangeElevationList = data.canChangeElevationList;
            tempObject.autoFitWithWall = data.autoFitWithWall;
            tempObject.topToBottom = data.topToBottom;
            tempObject.gravityObjects = data.gravityObjects;

            foreach (string cName in objectCategory)
            {
                // Each category button keeps its thumbnail on child 0 and its label on child 1;
                // OpenCategory reads both back, and the category name also becomes the GameObject
                // name.
                newCategory = Instantiate(categoryPrefab);
                newCategory.transform.GetChild(0).GetComponent<Image>().sprite = tempLTexture.LoadNewSprite(tempThumbnailPath + cName + ".png");
                newCategory.transform.GetChild(1).GetComponent<Text>().text = cName;
                newCategory.transform.SetParent(categoryContentPanel.transform);
                newCategory.transform.localScale = Vector3.one;
                newCategory.name = cName;
            }
            categoryScroll.GetComponent<Scrollbar>().value = 1;
            // The placeholder is hidden in both branches, whether or not any category was loaded.
            categoryContentPanel.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            categoryContentPanel.transform.GetChild(0).gameObject.SetActive(false);
            showMessage.text = "Room objects list data file is missing!";
            // The message stays on screen for 3 seconds.
            StartCoroutine(ShowMessage(3));
        }
    }

    public void OpenCategory(GameObject categoryObject)
    {
        FindObjectOfType<UserGuide>().CloseObjectCategory();
        string tempPath = Application.persistentDataPath + "/RoomObjectPackage/";
        LoadTexture tempLTexture = FindObjectOfType<LoadTexture>();

        Button tempCategoryButton = categoryObject.transform.GetChild(0).GetComponent<Button>();
        Text cName = categoryObject.transform.GetChild(1).GetComponent<Text>();

        FindObjectOfType<DownloadAssetObject>().RetryDownloadNo();
        FindObjectOfType<DownloadAssetObject>().DownloadNo();

        // Starts at 1 to keep the placeholder. Destroy takes effect at the end of the frame, so
        // childCount and the indices stay stable during the loop. Each sprite's texture is
        // destroyed too, because LoadNewSprite makes a new texture for every thumbnail.
        for (int i = 1; i < objectContentPanel.transform.childCount; i++)
        {
            if (objectContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite != null)
            {
                Destroy(objectContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite.texture);
            }
            Destroy(objectContentPanel.transform.GetChild(i).gameObject);
        }

        // The button's label must be a key here; for an unknown label objectList becomes null and
        // the loop below throws.
        objectsByCategory.TryGetValue(cName.text, out objectList);
        // The placeholder is shown while the list is built and hidden again at the end.
        objectContentPanel.transform.GetChild(0).gameObject.SetActive(true);

        bool insertObjectPosition = true;
        bool unlockObjectPosition = true;
        int count = 0;
        int unlockObjectsPostion = -1;
        float tempX = 0;
        Vector2 pos = Vector2.zero;

        foreach (string objectName in objectList)
        {
            newFurniture = Instantiate(objectPrefab);
            newFurniture.GetComponent<Image>().sprite = tempLTexture.LoadNewSprite(tempPath + objectName + ".jpg");
            newFurniture.transform.SetParent(objectContentPanel.transform);
            newFurniture.transform.localScale = Vector3.one;
            newFurniture.name = objectName;

            // A model counts as present when a file named after the object exists under 3DModels,
            // or under 3DModels/BasicModels for basic objects; child 0 of the item is shown only
            // when the file is missing.
            string tempFiles = Application.persistentDataPath + "/3DModels";
            if (FindObjectOfType<DownloadAssetObject>().basicObjects.Contains(objectName))
            {
                tempFiles += "/BasicModels";
            }
            bool fileExists = File.Exists(Path.Combine(tempFiles, objectName));
            newFurniture.transform.GetChild(0).gameObject.SetActive(!fileExists);
            count++;
            // Positions follow a two-column grid with a step of 104 from (57, -57): item 1 is at
            // (57, -57), item 2 at (161, -57), item 3 at (57, -161) and item 4 at (161, -161).
            // They go only to UserGuide and are not applied to the items.
            if (count == 1)
            {
                pos = new Vector2(57, -57);
            }
            else if (count % 2 == 0)
            {
                tempX = pos.x;
                pos.x += 104;
            }
            else
            {
                pos.x = tempX;
                pos.y -= 104;
            }
            // Picks the first present item and the first missing item, but the second pick may not
            // come right after the first. For missing, present, present, item 1 sets the unlock
            // spot and item 3, not item 2, sets the insert spot.
            if (fileExists && insertObjectPosition && count > unlockObjectsPostion + 1)
            {
                FindObjectOfType<UserGuide>().SetInsertObjectPosition(pos);
                unlockObjectsPostion = count;
                insertObjectPosition = false;
            }
            else if (!fileExists && unlockObjectPosition && count > unlockObjectsPostion + 1)
            {
                // The unlock spot is offset by (25, -25) from the item's grid position.
                FindObjectOfType<UserGuide>().SetUnlockObjectPosition(pos + new Vector2(25, -25));
                unlockObjectsPostion = count;
                unlockObjectPosition = false;
            }
        }
        // A spot with no matching item is moved to (-1000, 1000).
        if (insertObjectPosition)
        {
            FindObjectOfType<UserGuide>().SetInsertObjectPosition(new Vector2(-1000, 1000));
        }
        if (unlockObjectPosition)
        {
            FindObjectOfType<UserGuide>().SetUnlockObjectPosition(new Vector2(-1000, 1000));
        }
        objectScroll.GetComponent<Scrollbar>().value = 1;
        objectContentPanel.transform.GetChild(0).gameObject.SetActive(false);
        menuText.text = cName.text;
        closeList.SetActive(false);
        ActiveAllCategoryButton();
        // Every category button is re-enabled first, then only the open one is disabled.
        tempCategoryButton.interactable = false;
        categoryBack.SetActive(true);
        objectListPanel.SetActive(true);
        FindObjectOfType<UserGuide>().SelectObjectCategorySubMenu(true);
    }

    public void CloseCategory()
    {
        FindObjectOfType<UserGuide>().SelectObjectCategorySubMenu(false);
        FindObjectOfType<DownloadAssetObject>().RetryDownloadNo();
        FindObjectOfType<DownloadAssetObject>().DownloadNo();
        // Same cleanup as in OpenCategory, again skipping the placeholder.
        for (int i = 1; i < objectContentPanel.transform.childCount; i++)
        {
            if (objectContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite != null)
            {
                Destroy(objectContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite.texture);
            }
            Destroy(objectContentPanel.transform.GetChild(i).gameObject);
        }
        objectScroll.GetComponent<Scrollbar>().value = 1;
        menuText.text = "Objects";
        objectListPanel.SetActive(false);
        categoryBack.SetActive(false);
        ActiveAllCategoryButton();
        closeList.SetActive(true);
        // Frees assets left unreferenced by the destroyed items and textures.
        Resources.UnloadUnusedAssets();
    }

    void ActiveAllCategoryButton()
    {
        // Starts at 1 because child 0 of the category panel is the placeholder, not a button.
        for (int i = 1; i < categoryContentPanel.transform.childCount; i++)
        {
            GameObject categoryObject = categoryContentPanel.transform.GetChild(i).gameObject;
            Button tempCategoryButton = categoryObject.transform.GetChild(0).GetComponent<Button>();
            tempCategoryButton.interactable = true;
        }
    }

    IEnumerator ShowMessage(float delayTime)
    {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delayTime);
        showMessage.enabled = false;
    }
}
