/// <summary>
/// Holds an object type with its elevation, wall-fit and gravity flags, all set through the
/// constructor.
/// </summary>
public class ObjectProperties
{
    public string objectType;
    public bool canChangeElevation;
    public bool autoFitWithWall;
    public bool gravity;
    public ObjectProperties(string oT, bool cCE, bool aFWW, bool g)
    {
        objectType = oT;
        canChangeElevation = cCE;
        autoFitWithWall = aFWW;
        gravity = g;
    }
}
