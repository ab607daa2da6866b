// Stand-in for the Outline Effect asset's camera effect (a renderer, not rebuilt): it keeps the
// set of OutLine components that are enabled, so which objects are outlined can be seen.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public readonly List<OutLine> outlines = new List<OutLine>();
        public void AddOutline(OutLine outline) { if (!outlines.Contains(outline)) outlines.Add(outline); }
        public void RemoveOutline(OutLine outline) => outlines.Remove(outline);
    }
}
