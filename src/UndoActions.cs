using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

//This class will handle the undo actions taken by the user.
public class UndoActions : MonoBehaviour
{

    public GameObject stopUIIntreaction;

    //It has four lists that store Undo Action Details as well as wall details and object details.
    private List<UndoActionData> undoActionsDatas = new List<UndoActionData>();
    private List<ObjectDatas> deleteObjectDataList = new List<ObjectDatas>();
    private List<List<WallDatas>> wallDatasListCollection = new List<List<WallDatas>>();
    private List<List<ObjectDatas>> objectDatasListCollection = new List<List<ObjectDatas>>();

    private string id;//Project Id.

    public Button undoButton;//This button allows user to activate undo function to undo editing actions.

    public void GetId(string Id)
    {
        id = Id;
    }

    //This function is used if a wall material has texture. This function finds the right texture and makes a new copy.
    //Then it deletes the old texture and save the right texture in the list.
    public void SetWallMaterials(string wallName, List<WallDatas> wallDatasList)
    {
        List<WallDatas> tempList = new List<WallDatas>(wallDatasList);
        foreach (WallDatas wallDatas in tempList)
        {
            if (wallDatas.wallName == wallName)
            {
                if(wallDatas.type=="Texture")
                {
                    string storagePath = Application.persistentDataPath + "/" + id + "/";
                    string textureName = wallDatas.value + wallDatasListCollection.Count;
                    File.Move(storagePath+ wallDatas.value + ".jpg", storagePath+ textureName + ".jpg");
                    tempList.Remove(wallDatas);
                    tempList.Add(new WallDatas(wallName, "Texture", textureName));
                }
                break;
            }
        }
        //saved to a temporary list.
        wallDatasListCollection.Add(tempList);
    }

    //This function saves the object data of a single object.
    public void SetObjectData(string key, ObjectProperties objectProperty)
    {
        GameObject thisObject = GameObject.Find(key);
        MyVector3 objectPosition = new MyVector3(thisObject.transform.position.x, thisObject.transform.position.y, thisObject.transform.position.z);
        MyVector3 objectRotation = new MyVector3(thisObject.transform.eulerAngles.x, thisObject.transform.eulerAngles.y, thisObject.transform.eulerAngles.z);
        MyVector3 objectScale = new MyVector3(thisObject.transform.localScale.x, thisObject.transform.localScale.y, thisObject.transform.localScale.z);

        BoxCollider cubeBoxCollider = thisObject.GetComponent<BoxCollider>();
        MyVector3 colliderSize = new MyVector3(cubeBoxCollider.size.x, cubeBoxCollider.size.y, cubeBoxCollider.size.z);
        MyVector3 colliderCenter = new MyVector3(cubeBoxCollider.center.x, cubeBoxCollider.center.y, cubeBoxCollider.center.z);

        string autoFitWallName;
        if (objectProperty.autoFitWithWall)//Check if object is set to auto fit with wall.
        {
            GameObject brushObject = GameObject.Find("Brush_" + key);
            autoFitWallName = brushObject.transform.parent.name;
        }
        else
        {
            autoFitWallName = null;
        }

        //Save the details to an ObjectData class object and save it in a list.
        ObjectDatas ObjectData = new ObjectDatas(key, objectProperty.objectType, objectProperty.canChangeElevation, objectProperty.autoFitWithWall, autoFitWallName, null, colliderSize, colliderCenter, objectPosition, objectRotation, objectScale);
        deleteObjectDataList.Add(ObjectData);
    }

    //This function saves the list of objects with their details.
    public void SetObjectDataList(Dictionary<string, ObjectProperties> objectlist)
    {
        List<ObjectDatas> objectDatasList = new List<ObjectDatas>();
        foreach (string key in objectlist.Keys)
        {
            GameObject thisObject = GameObject.Find(key);
            MyVector3 objectPosition = new MyVector3(thisObject.transform.position.x, thisObject.transform.position.y, thisObject.transform.position.z);
            MyVector3 objectRotation = new MyVector3(thisObject.transform.eulerAngles.x, thisObject.transform.eulerAngles.y, thisObject.transform.eulerAngles.z);
            MyVector3 objectScale = new MyVector3(thisObject.transform.localScale.x, thisObject.transform.localScale.y, thisObject.transform.localScale.z);

            BoxCollider cubeBoxCollider = thisObject.GetComponent<BoxCollider>();
            MyVector3 colliderSize = new MyVector3(cubeBoxCollider.size.x, cubeBoxCollider.size.y, cubeBoxCollider.size.z);
            MyVector3 colliderCenter = new MyVector3(cubeBoxCollider.center.x, cubeBoxCollider.center.y, cubeBoxCollider.center.z);

            string autoFitWallName;
            if (objectlist[key].autoFitWithWall) //Check if object is set to auto fit with wall.
            {
                GameObject brushObject = GameObject.Find("Brush_" + key);
                autoFitWallName = brushObject.transform.parent.name;
            }
            else
            {
                autoFitWallName = null;
            }
            ObjectDatas ObjectData = new ObjectDatas(key, objectlist[key].objectType, objectlist[key].canChangeElevation, objectlist[key].autoFitWithWall, autoFitWallName, null, colliderSize, colliderCenter, objectPosition, objectRotation, objectScale);
            objectDatasList.Add(ObjectData);
        }
        //Save list to a collection list.
        objectDatasListCollection.Add(objectDatasList);
    }

    //This function saves the details to the undo stack.
    public void SetUndoStack(string action, string data)
    {
        UndoActionData undoActionData = new UndoActionData(action, data);
        undoActionsDatas.Add(undoActionData);
        undoButton.interactable = true;
    }

    //This function remove the latest undo action data after undo is called.
    public void ReleaseUndoStack()
    {
        if (undoActionsDatas.Count > 0)//Check if count is bigger than zero.
            undoActionsDatas.RemoveAt(undoActionsDatas.Count - 1);
        if (undoActionsDatas.Count == 0)
            undoButton.interactable = false;//Sets undo button to false after removing the data.
    }

    //This is the main undo function that checks what was the action before and call the right function.
    public void DoUndoAction()
    {
        string action = undoActionsDatas[undoActionsDatas.Count - 1].action;
        FindObjectOfType<UserGuide>().CloseUndo();
        switch (action)
        {
            case "RoomResize":
                UndoRoomResize();
                break;
            case "EditWall":
                UndoEditWall();
                break;
            case "InsertObject":
                StartCoroutine(UndoInsertObject());
                break;
            case "ClearRoom":
                StartCoroutine(UndoClearRoom());
                break;
            case "ObjectPositionChange":
                UndoObjectPositionChange();
                break;
            case "ObjectScaleChange":
                UndoObjectScaleChange();
                break;
            case "ObjectRotationChange":
                UndoObjectRotationChange();
                break;
            case "ObjectResetChange":
                UndoObjectResetChange();
                break;
            case "DeleteObject":
                StartCoroutine(UndoDeleteObject());
                break;
        }
        ReleaseUndoStack();//Release the latest undo action data.
        FindObjectOfType<TransformObject>().ReduceCountValue();//Reduce transformation count by one.
    }

    //This function will check if there is a action to undo or not.
    public bool UndoButtonInteractable()
    {
        if (undoActionsDatas.Count == 0)
            return false;
        return true;
    }
    #region Undo Room Resize
    //This function reverts back the room to previous size and recreates.
    private void UndoRoomResize()
    {
        undoButton.interactable = false;
        string[] undoDataArray = undoActionsDatas[undoActionsDatas.Count - 1].data.Split(',');
        float length = float.Parse(undoDataArray[0], CultureInfo.InvariantCulture);
        float width = float.Parse(undoDataArray[1], CultureInfo.InvariantCulture);
        float height = float.Parse(undoDataArray[2], CultureInfo.InvariantCulture);

        GetDatas getDatas = FindObjectOfType<GetDatas>();
        getDatas.area.text = "Area: " + (length * width) + " sq ft";//Displays the area.

        float roomHeight = 10 * height;
        float roomLength = 10 * length;
        float roomWidth = 10 * width;
        Vector3 dimensions = new Vector3(length, width, height);
        Vector3 wallDimensions = new Vector3(roomLength, roomWidth, roomHeight);//Dimensions with floor scale in mind

        //Setting limit dimensions using function in the UICanvasController class.
        FindObjectOfType<UICanvasController>().GetLimits(dimensions, wallDimensions);
        //Setting limit dimensions using function in the DownloadAssetObject class.
        FindObjectOfType<DownloadAssetObject>().GetDimensions(wallDimensions);
        FindObjectOfType<CreateDesign>().ResizeRoom(wallDimensions);//Resizes the room using functions in the CreateDesign class.
        //Setting the dimensions in the SaveDesign class using function in that class.
        FindObjectOfType<SaveDesign>().GetDimensions(dimensions, wallDimensions);
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        undoButton.interactable = true;
    }
    #endregion

    #region Undo  Wall Edit
    //This function handles the wall editing undo.
    private void UndoEditWall()
    {
        undoButton.interactable = false;
        string wallName = undoActionsDatas[undoActionsDatas.Count - 1].data;
        int index = wallDatasListCollection.Count - 1;
        List<WallDatas> wallDatasList = wallDatasListCollection[index];
        wallDatasListCollection.RemoveAt(index);
        foreach (WallDatas wallData in wallDatasList)
        {
            if (wallData.wallName == wallName)
            {
                //Checks if the previous material is set to texture also deletes the previous texture if same wall get edited.
                if (wallData.type == "Texture")
                {
                    string storagePath = Application.persistentDataPath + "/" + id + "/";
                    File.Delete(storagePath + wallName + ".jpg");
                    File.Move(storagePath + wallData.value + ".jpg", storagePath + wallName + ".jpg");
                    wallDatasList.Remove(wallData);
                    wallDatasList.Add(new WallDatas(wallName, "Texture", wallName));
                }
                break;
            }
        }
        //Apply the material to the wall the undo action is for.
        FindObjectOfType<LoadDesign>().LoadWallsMaterial(wallDatasList, id);
        FindObjectOfType<SaveDesign>().GetPreviousWallMaterial(wallDatasList);
        undoButton.interactable = true;//Sets undo button to interactble after above task finished.
    }
    #endregion

    #region Undo Insert Object
    //This function handles undo for object inserted.
    private IEnumerator UndoInsertObject()
    {
        undoButton.interactable = false;
        string[] undoDataArray = undoActionsDatas[undoActionsDatas.Count - 1].data.Split(',');
        GameObject insertObject = GameObject.Find(undoDataArray[0]);
        if (insertObject != null)
        {
            if (insertObject.GetComponent<ObjectController>().thisObject)//Object property pannel closed if it is open for this object.
                FindObjectOfType<ObjectControllerFunctions>().GetObjectDetails(true, null, Vector3.zero, null);
            FindObjectOfType<DownloadAssetObject>().RemoveObject(insertObject.name);//This removes the object info in DownloadAssetObject class.
            //Checks if the object needs resizing of wall or not.
            if (bool.Parse(undoDataArray[1]))
            {
                //Removes the parent wall of the object if the object is wall resize object.
                GameObject brush = GameObject.Find("Brush_" + insertObject.name);
                Destroy(brush);
                yield return new WaitForSeconds(0.5f);
                FindObjectOfType<CuttingMesh>().GetTragetWalls();//Gets the target walls that need resizing after removing the parent wall.
                FindObjectOfType<CuttingMesh>().CutCube();//Resize and recreate the walls.
            }
            Destroy(insertObject);
            FindObjectOfType<SaveDesign>().isSaved = false;
            FindObjectOfType<SaveDesign>().isCapture = false;
            Resources.UnloadUnusedAssets();
        }
        undoButton.interactable = UndoButtonInteractable();//The stack was already released, so it may be empty.
    }
    #endregion

    #region Undo Clear Room
    //This function handles the undo for clear room, recreates the object.
    private IEnumerator UndoClearRoom()
    {
        stopUIIntreaction.SetActive(true);
        DownloadAssetObject downloadAssetObject = FindObjectOfType<DownloadAssetObject>();
        int index = objectDatasListCollection.Count - 1;
        List<ObjectDatas> objectDatasList = objectDatasListCollection[index];
        objectDatasListCollection.RemoveAt(index);
        foreach (ObjectDatas o in objectDatasList)
        {
            yield return StartCoroutine(downloadAssetObject.LoadRoomObject(o));//Downloads the object and recreates it.
        }
        FindObjectOfType<CuttingMesh>().GetTragetWalls();//Gets the target walls that need resizing before resizing.
        FindObjectOfType<CuttingMesh>().CutCube();//Resize and recreate the walls.
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        stopUIIntreaction.SetActive(false);
    }
    #endregion
    #region Undo Functions
    //This function handles the undo of position transformation.
    private void UndoObjectPositionChange()
    {
        undoButton.interactable = false;
        string[] undoDataArray = undoActionsDatas[undoActionsDatas.Count - 1].data.Split(',');
        GameObject transformObject = GameObject.Find(undoDataArray[0]);
        bool autoFit = bool.Parse(undoDataArray[1]);
        float x = float.Parse(undoDataArray[2], CultureInfo.InvariantCulture);
        float y = float.Parse(undoDataArray[3], CultureInfo.InvariantCulture);
        float z = float.Parse(undoDataArray[4], CultureInfo.InvariantCulture);

        //Reverts back the object to previous position.
        if (transformObject != null)
        {
            transformObject.transform.position = new Vector3(x, y, z);
            if (autoFit)//Check if object have auto fit with wall on.
            {
                //resize and recreate walles after undo the change.
                FindObjectOfType<ObjectsAutoFit>().UndoFitToWall(transformObject);
                FindObjectOfType<CuttingMesh>().GetTragetWalls();
                FindObjectOfType<CuttingMesh>().CutCube();
            }
        }
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        undoButton.interactable = true;
    }

    //This function handles the undo of scale transformation.
    private void UndoObjectScaleChange()
    {
        undoButton.interactable = false;
        string[] undoDataArray = undoActionsDatas[undoActionsDatas.Count - 1].data.Split(',');
        GameObject transformObject = GameObject.Find(undoDataArray[0]);
        bool autoFit = bool.Parse(undoDataArray[1]);
        float x = float.Parse(undoDataArray[2], CultureInfo.InvariantCulture);
        float y = float.Parse(undoDataArray[3], CultureInfo.InvariantCulture);
        float z = float.Parse(undoDataArray[4], CultureInfo.InvariantCulture);

        //Reverts back the object to previous scale.
        if (transformObject != null)
        {
            transformObject.transform.localScale = new Vector3(x, y, z);
            FindObjectOfType<TransformObject>().DisplayDimension();//Function in the TransformObject class to display changed dimensions.
            FindObjectOfType<TransformObject>().SetObjectSliderValues();//Function in the TransformObject class to set the sliders as previous state.
            if (autoFit)//Check if object have auto fit with wall on.
            {
                //resize and recreate walles after undo the change.
                FindObjectOfType<ObjectsAutoFit>().UndoFitToWall(transformObject);
                FindObjectOfType<CuttingMesh>().ResizeBrush(transformObject);//resize the walls to previous scale.
                FindObjectOfType<CuttingMesh>().GetTragetWalls();
                FindObjectOfType<CuttingMesh>().CutCube();
            }
        }
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        undoButton.interactable = true;
    }

    //This function handles the undo for rotation change.
    private void UndoObjectRotationChange()
    {
        undoButton.interactable = false;
        string[] undoDataArray = undoActionsDatas[undoActionsDatas.Count - 1].data.Split(',');
        GameObject transformObject = GameObject.Find(undoDataArray[0]);
        float x = float.Parse(undoDataArray[1], CultureInfo.InvariantCulture);
        float y = float.Parse(undoDataArray[2], CultureInfo.InvariantCulture);
        float z = float.Parse(undoDataArray[3], CultureInfo.InvariantCulture);

        //change back the rotation of the object to previous.
        if (transformObject != null)
        {
            transformObject.transform.rotation = Quaternion.Euler(x, y, z);
            FindObjectOfType<TransformObject>().DisplayDimension();//Function in the TransformObject class to display changed dimensions.
            FindObjectOfType<TransformObject>().SetObjectSliderValues();//Function in the TransformObject class to set the sliders as previous state.
        }
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        undoButton.interactable = true;
    }

    //This function will undo all changes at ones.
    private void UndoObjectResetChange()
    {
        undoButton.interactable = false;
        string[] undoDataArray = undoActionsDatas[undoActionsDatas.Count - 1].data.Split(',');
        GameObject transformObject = GameObject.Find(undoDataArray[0]);

        //Getting all datas from the string and save to different variables.
        bool autoFit = bool.Parse(undoDataArray[1]);
        float scaleX = float.Parse(undoDataArray[2], CultureInfo.InvariantCulture);
        float scaleY = float.Parse(undoDataArray[3], CultureInfo.InvariantCulture);
        float scaleZ = float.Parse(undoDataArray[4], CultureInfo.InvariantCulture);
        float rotationX = float.Parse(undoDataArray[5], CultureInfo.InvariantCulture);
        float rotationY = float.Parse(undoDataArray[6], CultureInfo.InvariantCulture);
        float rotationZ = float.Parse(undoDataArray[7], CultureInfo.InvariantCulture);

        //Change the object to previous scale and rotation.
        if (transformObject != null)
        {
            transformObject.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
            transformObject.transform.rotation = Quaternion.Euler(rotationX, rotationY, rotationZ);
            FindObjectOfType<TransformObject>().DisplayDimension();//Function in the TransformObject class to display changed dimensions.
            FindObjectOfType<TransformObject>().SetObjectSliderValues();//Function in the TransformObject class to set the sliders as previous state.
            if (autoFit)//Check if object have auto fit with wall on.
            {
                //resize and recreate walles after undo the change.
                FindObjectOfType<ObjectsAutoFit>().UndoFitToWall(transformObject);
                FindObjectOfType<CuttingMesh>().ResizeBrush(transformObject);//resize the walls to previous scale.
                FindObjectOfType<CuttingMesh>().GetTragetWalls();
                FindObjectOfType<CuttingMesh>().CutCube();
            }
        }
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        undoButton.interactable = true;
    }
    #endregion

    #region Undo Delete Object
    //This function handles the undo of deleted object.
    private IEnumerator UndoDeleteObject()
    {
        undoButton.interactable = false;
        int index = deleteObjectDataList.Count - 1;
        ObjectDatas deleteObjectData = deleteObjectDataList[index];
        deleteObjectDataList.RemoveAt(index);
        yield return StartCoroutine(FindObjectOfType<DownloadAssetObject>().LoadRoomObject(deleteObjectData));//Downloads the object and re-creates it.
        FindObjectOfType<CuttingMesh>().GetTragetWalls();//Get the target walls if the object is resize wall object.
        FindObjectOfType<CuttingMesh>().CutCube();//Resize and recreate walls.
        FindObjectOfType<SaveDesign>().isSaved = false;
        FindObjectOfType<SaveDesign>().isCapture = false;
        undoButton.interactable = UndoButtonInteractable();//The stack was already released, so it may be empty.
    }
    #endregion
    //This function removes all undo datas if it have any transform change data as per the count.
    public void RemoveTransformChanges(int count)
    {
        for (; count > 0; count--)
            ReleaseUndoStack();
    }
}
