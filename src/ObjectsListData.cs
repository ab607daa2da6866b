/*
 * Serializable catalog of placeable objects: lists of names keyed by category, plus the list of
 * categories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectsListData
{
    public Dictionary<string, List<string>> ObjectsList = new Dictionary<string, List<string>>();
    public List<string> objectsCategory = new List<string>();
    /// <summary>
    /// Each of these lists holds plain strings and is named after one object behavior, matching the
    /// flags in ObjectProperties.
    /// </summary>
    public List<string> canChangeElevationList = new List<string>();
    public List<string> autoFitWithWall = new List<string>();
    public List<string> topToBottom = new List<string>();
    public List<string> gravityObjects = new List<string>();
}
