/*
 * Builds the floor-design browser from a binary list file: Start creates one button per category,
 * and OpenCategory fills a second panel with a thumbnail for each design in the chosen category.
 * Both content panels keep child 0 as a fixed element and generate everything from index 1 on,
 * which is why every loop over them starts at 1. A design whose model file is not on disk gets its
 * overlay shown and its button disabled. CloseCategory, like OpenCategory, destroys the generated
 * thumbnails together with their textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloorDesignListController : MonoBehaviour
{
    public Text menuText,showMessage;
    public GameObject categoryContentPanel,floorDesignContentPanel,categoryPrefab,floorDesignPrefab,floorDesignListPanel,closeList,categoryBack;
    GameObject newCategory,newFloorDesign;
    public Scrollbar categoryScroll,floorDesignScroll;
    /// <summary>
    /// Maps a category name to its design names; it is filled from the list file in Start and read
    /// by OpenCategory, which uses the category button's text as the key.
    /// </summary>
    Dictionary<string, List<string>>floorDesignsByCategory = new Dictionary<string, List<string>>();
    List<string> floorDesignsCategory = new List<string>();
    List<string> floorDesignList = new List<string>();

    /// <summary>
    /// Limits what Deserialize may construct: FloorDesignListDatas by full name from any assembly,
    /// or, from an assembly whose name starts with mscorlib, string, string[] and types under
    /// System.Collections.Generic. Any other type, or a null name, throws SerializationException,
    /// which ends Deserialize and propagates out of Start.
    /// </summary>
    sealed class FloorDesignListBinder : System.Runtime.Serialization.SerializationBinder {
        public override System.Type BindToType(string assemblyName, string typeName) {
            if (typeName == typeof(FloorDesignListDatas).FullName)
                return typeof(FloorDesignListDatas);
            bool allowed = assemblyName != null && typeName != null && assemblyName.StartsWith("mscorlib")
                && (typeName == "System.String" || typeName == "System.String[]" || typeName.StartsWith("System.Collections.Generic."));
            if (!allowed)
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in floor designs list data: " + typeName);
            return System.Type.GetType(typeName + ", " + assemblyName);
        }
    }

    /// <summary>
    /// Loads the category list once. The two paths point to the list file and to the folder of
    /// category icons, where each icon is named after its category with a .png extension.
    /// </summary>
    void Start() {
        LoadTexture loadTexture = FindObjectOfType<LoadTexture>();
        string filePath = Application.persistentDataPath+ "/ListsData/FloorDesignListDatas.txt";
        string categoryPath = Application.persistentDataPath + "/ListsData/FloorDesignsCategory/";
        if (System.IO.File.Exists(filePath)) {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new FloorDesignListBinder();
            FloorDesignListDatas data;
            using (System.IO.FileStream file = System.IO.File.Open(filePath, System.IO.FileMode.Open))
                data = (FloorDesignListDatas)bf.Deserialize(file);
            floorDesignsByCategory = data.FloorDesignList;
            floorDesignsCategory = data.FloorDesignCategory;

            // Each category button uses child 0 for its icon and child 1 for its label, and is
            // named after its category; OpenCategory and ActiveAllCategoryButton rely on this
            // child order.
            foreach (string categoryName in floorDesignsCategory) {
                newCategory = Instantiate(categoryPrefab); 
                newCategory.transform.GetChild(0).GetComponent<Image>().sprite = loadTexture.LoadNewSprite(categoryPath + categoryName + ".png");
                newCategory.transform.GetChild(1).GetComponent<Text>().text = categoryName;
                newCategory.transform.SetParent(categoryContentPanel.transform); 
                newCategory.transform.localScale = Vector3.one;
                newCategory.name = categoryName;
            }
            categoryScroll.GetComponent<Scrollbar>().value = 1; //set the initial value to top
            categoryContentPanel.transform.GetChild(0).gameObject.SetActive(false);
        }
        else {
            categoryContentPanel.transform.GetChild(0).gameObject.SetActive(false);
            showMessage.text = "Floor designs list data file is missing!";
            StartCoroutine(ShowMessage(3f));
        }
    }

    /// <summary>
    /// Receives the category button's root object: its child 1 text is the dictionary key, and its
    /// child 0 button is disabled once the list is shown.
    /// </summary>
    public void OpenCategory(GameObject categoryFloorDesign) {
        FindObjectOfType<UserGuide>().CloseFloorDesignCategory();
        string filePath = Application.persistentDataPath + "/FloorDesigns/";

        LoadTexture loadTexture = FindObjectOfType<LoadTexture>();
        Button categoryBtn = categoryFloorDesign.transform.GetChild(0).GetComponent<Button>();
        Text categoryText = categoryFloorDesign.transform.GetChild(1).GetComponent<Text>();

        FindObjectOfType<DownloadAssetObject>().RetryDownloadNo();
        FindObjectOfType<AddFloorDesign>().DownloadNo();
        // Clears the previous category's thumbnails from index 1 on, destroying each sprite's
        // texture as well as the object. Destroy takes effect at the end of the frame, so
        // childCount stays constant while this loop runs.
        for (int i = 1; i < floorDesignContentPanel.transform.childCount; i++) {
            if (floorDesignContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite != null) {
                Destroy(floorDesignContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite.texture);
            }
            Destroy(floorDesignContentPanel.transform.GetChild(i).gameObject); 
        }

        floorDesignsByCategory.TryGetValue(categoryText.text, out floorDesignList); 
        floorDesignContentPanel.transform.GetChild(0).gameObject.SetActive(true);
        bool insertVisible = true,unlockVisible = true;

        int count = 0;
        int insertHelper = -1;
        float x=0;
        Vector2 position = Vector2.zero;
        // Each thumbnail comes from the FloorDesigns folder as the name plus .jpg. Its model is
        // looked up under 3DModels, or under the BasicModels subfolder when DownloadAssetObject
        // lists the name in basicObjects, with no extension appended.
        foreach (string floorDesign in floorDesignList) {
            GameObject newFloorDesign = Instantiate(floorDesignPrefab); 
            newFloorDesign.GetComponent<Image>().sprite = loadTexture.LoadNewSprite(filePath + floorDesign + ".jpg");
            newFloorDesign.transform.SetParent(floorDesignContentPanel.transform);
            newFloorDesign.transform.localScale = Vector3.one;
            newFloorDesign.name = floorDesign;

            string modelPath = Application.persistentDataPath + "/3DModels";
            if (FindObjectOfType<DownloadAssetObject>().basicObjects.Contains(floorDesign)) {
                modelPath = modelPath + "/BasicModels";
            }
            bool isFilePresent = System.IO.File.Exists(System.IO.Path.Combine(modelPath, floorDesign));

            // Child 0 of a thumbnail is shown only when the model is absent, and the button works
            // only when the model is present.
            newFloorDesign.transform.GetChild(0).gameObject.SetActive(!isFilePresent);
            newFloorDesign.GetComponent<Button>().enabled = isFilePresent;

            count++;

            // Tracks a two-column grid with 100-unit spacing. The first item sits at (57, -57),
            // even items step right from the last left-column x, and odd items return to that x
            // one row down. Traced: 1 (57,-57), 2 (157,-57), 3 (57,-157), 4 (157,-157), 5
            // (57,-257).
            if(count == 1) {
                position = new Vector2(57, -57);
            } else if(count % 2 == 0) {
                x = position.x;
                position.x += 100;
            } else {
                position.x = x;
                position.y -= 100;
            }

            // Places each guide marker once, on the first available and the first unavailable
            // design, but never on the item right after the one that got the other marker. For
            // present, absent, absent: item 1 gets the insert marker and insertHelper becomes 1;
            // item 2 fails 2 > 2, so item 3 gets the unlock marker, offset by (25, -25).
            if(isFilePresent && insertVisible && count > insertHelper + 1) {
                FindObjectOfType<UserGuide>().SetInsertFloorDesignPosition(position);
                insertHelper = count;
                insertVisible = false;
            } else if(!isFilePresent && unlockVisible && count > insertHelper + 1) {
                FindObjectOfType<UserGuide>().SetUnlockFloorDesignPosition(position + new Vector2(25,-25));
                insertHelper = count;
                unlockVisible = false;
            }
        }
        // A marker that found no item is parked at (-1000, 1000).
        if(insertVisible)
            FindObjectOfType<UserGuide>().SetInsertFloorDesignPosition(new Vector2(-1000,1000));
        if(unlockVisible)
            FindObjectOfType<UserGuide>().SetUnlockFloorDesignPosition(new Vector2(-1000,1000));

        floorDesignScroll.GetComponent<Scrollbar>().value = 1; //set the initial value to top
        floorDesignContentPanel.transform.GetChild(0).gameObject.SetActive(false);
        menuText.text = categoryText.text;
        closeList.SetActive(false);
        // Re-enables every category button, then disables only the opened one.
        ActiveAllCategoryButton();
        categoryBtn.GetComponent<Button>().interactable = false;
        categoryBack.SetActive(true);
        floorDesignListPanel.gameObject.SetActive(true);
        FindObjectOfType<UserGuide>().SelectFloorDesignCategorySubMenu(true);
    }
    /// <summary>
    /// Reverses OpenCategory: the guide submenu goes off, download prompts are dismissed,
    /// thumbnails and their textures are destroyed, the title is reset, the list panel is hidden
    /// and the close button is shown again. Unused assets are unloaded last, after the textures are
    /// released.
    /// </summary>
    public void CloseCategory() {
        FindObjectOfType<UserGuide>().SelectFloorDesignCategorySubMenu(false);
        FindObjectOfType<DownloadAssetObject>().RetryDownloadNo();
        FindObjectOfType<AddFloorDesign>().DownloadNo();
        for (int i = 1; i < floorDesignContentPanel.transform.childCount; i++) {
            if (floorDesignContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite != null) {
                Destroy(floorDesignContentPanel.transform.GetChild(i).gameObject.GetComponent<Image>().sprite.texture);
            }
            Destroy(floorDesignContentPanel.transform.GetChild(i).gameObject); 
        }
        floorDesignScroll.GetComponent<Scrollbar>().value = 1; //set the initial value to top
        menuText.text = "Floor designs";
        floorDesignListPanel.SetActive(false);
        categoryBack.SetActive(false); 
        ActiveAllCategoryButton();
        closeList.SetActive(true);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Skips child 0 of the category panel and enables the button on child 0 of each generated
    /// category.
    /// </summary>
    void ActiveAllCategoryButton() {
        for (int i = 1; i < categoryContentPanel.transform.childCount; i++) {
            categoryContentPanel.transform.GetChild(i).gameObject.transform.GetChild(0).GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Shows the message for delayTime seconds, then hides it; the text is left as set.
    /// </summary>
    IEnumerator ShowMessage(float delayTime) {
        showMessage.enabled = true;
        yield return new WaitForSeconds(delayTime);
        showMessage.enabled = false;  
    }
}
