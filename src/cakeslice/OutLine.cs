/*
 * Registers its renderer for outlining with every OutlineEffect on the cameras in
 * Camera.allCameras when enabled, and unregisters when disabled. The other fields are only stored
 * here for those effects to read. ExecuteInEditMode makes this happen in the editor as well.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cakeslice
{
  [ExecuteInEditMode]
  [RequireComponent(typeof (Renderer))]
  public class OutLine : MonoBehaviour
  {
    public int color;
    public bool eraseRenderer;

    [HideInInspector]
    public int originalLayer;
    [HideInInspector]
    public Material[] originalMaterials;

    public Renderer Renderer { get; private set; }

    private void Awake()
    {
      Renderer = GetComponent<Renderer>();
    }

    private void OnEnable()
    {
      // Only cameras enabled at this moment are reached; an OutlineEffect on a camera enabled
      // later will not receive this outline.
      IEnumerable<OutlineEffect> effects = Camera.allCameras
        .AsEnumerable()
        .Select(c => c.GetComponent<OutlineEffect>())
        .Where(e => e != null);

      foreach (var effect in effects)
      {
        effect.AddOutline(this);
      }
    }

    private void OnDisable()
    {
      IEnumerable<OutlineEffect> effects = Camera.allCameras
        .AsEnumerable()
        .Select(c => c.GetComponent<OutlineEffect>())
        .Where(e => e != null);

      foreach (var effect in effects)
      {
        effect.RemoveOutline(this);
      }
    }
  }
}
