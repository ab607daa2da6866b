/*
 * Serializable catalog of floor designs: lists of names keyed by category, plus the list of
 * categories.
 */
using System.Collections.Generic;

[System.Serializable]
public class FloorDesignListDatas
{
    public Dictionary<string, List<string>> FloorDesignList = new Dictionary<string, List<string>>();
    public List<string> FloorDesignCategory = new List<string>();
}
