/*
 * Reads launch parameters from the current Android activity and sets up the scene for the
 * requested design mode. The mode, design id, designer id and design name are string fields read
 * by name, and the id is handed to each component that stores or loads design files. Only New
 * builds a room; Clone and Template load an existing design with ids set for saving, and Preview
 * only loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetDatas : MonoBehaviour
{
    public Text designName, area;

	public void OnApp () {
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        string mode = currentActivity.Get<string>("myDesign");
        string id = currentActivity.Get<string>("designId");
        string designerId = currentActivity.Get<string>("designerId");
        designName.text = currentActivity.Get<string>("designName");
        FindObjectOfType<loadingtext>().designMode = mode;
        FindObjectOfType<UICanvasController>().designID = id;
        FindObjectOfType<DownloadAssetObject>().GetId(designerId);

        // The user guide is reset only on the first Preview launch, or on the first two launches
        // in any other mode; the two counts are kept separately in PlayerPrefs.
        int userGuideCount = 0;
        if(mode == "Preview") {
            userGuideCount = PlayerPrefs.GetInt("previewCount", 0);
            if (userGuideCount < 1) {
                FindObjectOfType<UserGuide>().UserGuideReset(false);
                PlayerPrefs.SetInt("previewCount", userGuideCount + 1);
            }
        }
        else {
            userGuideCount = PlayerPrefs.GetInt("editCount", 0);
            if (userGuideCount < 2) {
                FindObjectOfType<UserGuide>().UserGuideReset(true);
                PlayerPrefs.SetInt("editCount", userGuideCount + 1);
            }
        }

        // Dimensions arrive as floats in feet, going by the area text: for 12 by 10 the label
        // reads Area: 120 sq ft. Unity sizes are ten times each value, so 12 becomes 120 units,
        // and both vectors keep the order length, width, height.
        if (string.Compare(mode, "New") == 0) {
            float length = currentActivity.Get<float>("myLength");
            float width = currentActivity.Get<float>("myWidth");
            float height = currentActivity.Get<float>("myHeight");
            area.text = "Area: "+ length * width + " sq ft"; //area text

            // Each design gets its own folder under persistentDataPath, named by its id.
            string designFolder = Application.persistentDataPath + "/" + id;
            if(!System.IO.Directory.Exists(designFolder)) {
                System.IO.Directory.CreateDirectory(designFolder); //new design folder
            }

            float roomHeight = 10f * height, floorLength = 10f * length, floorWidth = 10f * width;
            Vector3 roomDimension = new Vector3(length, width, height); //store the dimensions
            Vector3 cubeDimension = new Vector3(floorLength, floorWidth, roomHeight); //store the dimensions in unity unit
            FindObjectOfType<CreateDesign>().CreateRoom(roomDimension, cubeDimension); //create new blank design
            FindObjectOfType<ApplyImage>().GetID(id);
            FindObjectOfType<DownloadAssetObject>().GetDimensions(cubeDimension);
            FindObjectOfType<SaveDesign>().GetId(id);
            FindObjectOfType<UndoActions>().GetId(id);
            FindObjectOfType<SaveDesign>().GetDimensions(roomDimension,cubeDimension);
            FindObjectOfType<HideWalls>().loadObjectsSuccess = true;
        }
        else if(string.Compare(mode,"Clone") == 0 || string.Compare(mode,"Template") == 0) {
            FindObjectOfType<ApplyImage>().GetID(id);
            FindObjectOfType<SaveDesign>().GetId(id);
            FindObjectOfType<UndoActions>().GetId(id);
            FindObjectOfType<LoadDesign>().LoadData(id); //load the clone mode data
        }
        else if(string.Compare(mode,"Preview") == 0) {
            FindObjectOfType<LoadDesign>().LoadData(id); //load the data for preview mode
        }
    }
}
