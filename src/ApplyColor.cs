/********************************************************************************/
//  File Name:           ApplyColor.cs
//  Description:         This script applies color to the pre-assigned wall
/********************************************************************************/

using System.Globalization;
using UnityEngine;

/// <summary>
/// Recolors one named wall and reports the color to SaveDesign as a "Color" entry; a null wall name
/// makes the whole call do nothing.
/// </summary>
public class ApplyColor : MonoBehaviour
{
    public void ChangeColor(string wallName, Color color)
    {
        if (wallName != null)
        {
            GameObject wall = GameObject.Find(wallName);
            // Reading .material gives this renderer its own material instance, so the change
            // affects only this wall and not other objects that share the asset.
            Material material = wall.GetComponent<MeshRenderer>().material;
            material.shader = Shader.Find("Legacy Shaders/Specular");
            // Naming the material after the wall matters because ApplyImage destroys an old
            // texture only when the material's name equals the wall name.
            material.name = wallName;
            // The texture is cleared so the plain color shows instead of an earlier image.
            material.mainTexture = null;
            material.color = color;
            material.SetColor("_SpecColor", color);
            material.SetFloat("_Shininess", 0.01f);
            CultureInfo invariant = CultureInfo.InvariantCulture;//a decimal comma would split the values
            // Channels are joined in r,g,b,a order on a 0 to 1 scale; for example, opaque red
            // becomes "1,0,0,1".
            string wallColorValue = color[0].ToString(invariant) + "," + color[1].ToString(invariant) + "," + color[2].ToString(invariant) + "," + color[3].ToString(invariant);
            FindObjectOfType<SaveDesign>().GetWallMaterial(wallName, "Color", wallColorValue);
            // ApplyImage clears this same pair of SaveDesign flags after it applies a texture.
            FindObjectOfType<SaveDesign>().isSaved = false;
            FindObjectOfType<SaveDesign>().isCapture = false;
        }
    }
}
