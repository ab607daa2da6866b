/********************************************************************************/
//  File Name:           ApplyColor.cs
//  Description:         This script applies color to the pre-assigned wall
/********************************************************************************/

using UnityEngine;

public class ApplyColor : MonoBehaviour
{
    public void ChangeColor(string wallName, Color color)
    {
        if (wallName != null)
        {
            GameObject wall = GameObject.Find(wallName);
            Material material = wall.GetComponent<MeshRenderer>().material;
            material.shader = Shader.Find("Legacy Shaders/Specular");
            material.name = wallName;
            material.mainTexture = null;
            material.color = color;
            material.SetColor("_SpecColor", color);
            material.SetFloat("_Shininess", 0.01f);
            string wallColorValue = color[0] + "," + color[1] + "," + color[2] + "," + color[3];
            FindObjectOfType<SaveDesign>().GetWallMaterial(wallName, "Color", wallColorValue);
            FindObjectOfType<SaveDesign>().isSaved = false;
            FindObjectOfType<SaveDesign>().isCapture = false;
        }
    }
}
