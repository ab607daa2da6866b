/*
 * Loads image files from disk into textures or sprites and writes textures back as JPG; each
 * method returns null or does nothing when the file or texture is absent.
 */
using System.IO;
using UnityEngine;

public class LoadTexture : MonoBehaviour
{
    public Texture2D ReadTexture(string filePath)
    {
        Texture2D tempImage = null;
        if (File.Exists(filePath))
        {
            byte[] fileBytes = File.ReadAllBytes(filePath);
            // The 2x2 size is only a starting point, since LoadImage resizes the texture to the
            // image; Compress(false) then compresses it at the lower quality setting.
            tempImage = new Texture2D(2, 2, TextureFormat.ETC2_RGB, false);
            tempImage.LoadImage(fileBytes);
            tempImage.Compress(false);
        }
        return tempImage;
    }

    public Texture2D ReadWallTexture(string filePath)
    {
        Texture2D tempImage = null;
        if (File.Exists(filePath))
        {
            byte[] fileBytes = File.ReadAllBytes(filePath);
            // Left uncompressed, unlike ReadTexture.
            tempImage = new Texture2D(2, 2);
            tempImage.LoadImage(fileBytes);
        }
        return tempImage;
    }

    public void WriteTexture(Texture2D texture, string fileName, int compressValue)
    {
        if (texture != null)
        {
            // compressValue is the JPG quality; the texture is destroyed after writing, so callers
            // must not use it again.
            File.WriteAllBytes(fileName, texture.EncodeToJPG(compressValue));
            DestroyImmediate(texture, true);
        }
    }

    public Sprite LoadNewSprite(string filePath)
    {
        float PixelsPerUnit = 100;
        Sprite NewSprite = null;
        Texture2D SpriteTexture = ReadTexture(filePath);
        if (SpriteTexture != null)
        {
            // Pivot at the bottom-left, 100 pixels per unit; each call creates a new texture that
            // the caller must destroy.
            NewSprite = Sprite.Create(SpriteTexture, new Rect(0, 0, SpriteTexture.width, SpriteTexture.height), new Vector2(0, 0), PixelsPerUnit);
        }
        else
        {
            NewSprite = null;
        }
        return NewSprite;
    }
}
