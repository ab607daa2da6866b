/*
 * Serializable snapshot of a saved design: room sizes, ground elevation, camera pose and zoom,
 * plus lists of wall entries and placed objects.
 */
using System.Collections.Generic;

[System.Serializable]
public class DesignDatas
{
    public int version;
    public MyVector3 userRoomDimension;
    public MyVector3 roomDimension;
    public float groungElevation;
    public MyVector3 cameraPosition;
    public MyVector3 cameraRotation;
    public float cameraZoom;
    public List<WallDatas> wallsList = new List<WallDatas>();
    public List<ObjectDatas> objectsList = new List<ObjectDatas>();
}
