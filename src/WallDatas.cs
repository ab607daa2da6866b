/// <summary>
/// Serializable entry that links a wall name to a material type and a value string.
/// </summary>
[System.Serializable]
public class WallDatas
{
    public string wallName;
    public string type;
    public string value;
    public WallDatas(string WN, string T, string V)
    {
        wallName = WN;
        type = T;
        value = V;
    }
}
