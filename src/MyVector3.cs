/// <summary>
/// Serializable x, y, z float triple used in the saved design data.
/// </summary>
[System.Serializable]
public class MyVector3
{
    public float x;
    public float y;
    public float z;

    public MyVector3(float X, float Y, float Z)
    {
        x = X;
        y = Y;
        z = Z;
    }
}
