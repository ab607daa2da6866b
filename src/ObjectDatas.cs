/*
 * Serializable record of one placed object: its name and type, placement flags, brush parent,
 * collider box, transform values and material names.
 */
using System.Collections.Generic;

[System.Serializable]
public class ObjectDatas
{
    public string objectName;
    public string objectType;
    public bool canChangeElevation;
    public bool autoFitWithWall;
    public string brushParentName;
    public MyVector3 objectBoxColiderSize;
    public MyVector3 objectBoxColiderCenter;
    public MyVector3 objectPosition;
    public MyVector3 objectRotation;
    public MyVector3 objectScale;
    public List<string> materialsList = new List<string>();

    /// <summary>
    /// Arguments come in a different order than the fields, with the material list before the
    /// vectors. The list passed in is stored as is, not copied, so later changes to it show up in
    /// this record.
    /// </summary>
    public ObjectDatas(string oN, string oT, bool cCE, bool aFWW, string bPN, List<string> mL, MyVector3 oBCS, MyVector3 oBCC, MyVector3 oP, MyVector3 oR, MyVector3 oS)
    {
        objectName = oN;
        objectType = oT;
        canChangeElevation = cCE;
        autoFitWithWall = aFWW;
        brushParentName = bPN;
        materialsList = mL;
        objectBoxColiderSize = oBCS;
        objectBoxColiderCenter = oBCC;
        objectPosition = oP;
        objectRotation = oR;
        objectScale = oS;
    }
}
