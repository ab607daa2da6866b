using UnityEngine;

/// <summary>
/// Helper methods for converting Unity colours to a hex representation
/// </summary>
public static class ColourHelper
{
    /// <summary>
    /// Convert a Unity Color (float) to a hex string in RGB format
    /// </summary>
    public static string ToRGBHex(Color c)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b));
    }

    private static byte ToByte(float f)
    {
        f = Mathf.Clamp01(f);
        return (byte)(f * 255);
    }
}
