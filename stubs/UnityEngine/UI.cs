// Stand-in for Unity's UI: RectTransform, the UnityEngine.UI components, UnityEvents and the
// EventSystem's RaycastAll (UI objects on layer 5 under the point, topmost first, then the 3D hits
// of the main camera's ray, nearest first). UI objects sit in screen pixels: a RectTransform's
// screen rectangle is its world position offset by its rect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = Vector2.zero;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// Built only from sizeDelta and pivot; Unity's rect also grows with the anchor spread, and
        /// this stub has no anchors.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        internal Rect ScreenRect
        {
            get { var p = position; var s = lossyScale; var r = rect; return new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y); }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Always returns true and ignores cam, mapping the point through the inverse transform
        /// only; Unity returns false when the point's ray misses the rectangle's plane, and it
        /// projects through cam for camera-space canvases.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public enum TouchScreenKeyboardType { Default, NumberPad }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners set in the scene (the inspector's persistent calls): a target, a method name and
        // an optional object argument, re-pointed by Instantiate like any other reference.
        internal List<(Object target, string method, Object arg)> persistent = new List<(Object, string, Object)>();

        /// <summary>Host API: adds a call like one set in the inspector.</summary>
        public void AddPersistentListener(Object target, string method, Object arg = null) => persistent.Add((target, method, arg));

        protected void InvokePersistent(object dynamicArg)
        {
            foreach (var (target, method, arg) in persistent.ToList())
            {
                var mi = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).First(m => m.Name == method && m.GetParameters().Length <= 1);
                var args = mi.GetParameters().Length == 0 ? new object[0] : new[] { (object)arg ?? dynamicArg };
                try { mi.Invoke(target, args); }
                catch (TargetInvocationException e) { Engine.OnException(e.InnerException); }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var c = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (t, m, a) in persistent)
                c.persistent.Add((map.TryGetValue(t, out var nt) ? nt : t, m, a != null && map.TryGetValue(a, out var na) ? na : a));
            return c;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        event UnityAction calls;
        public void AddListener(UnityAction a) => calls += a;
        public void RemoveAllListeners() => calls = null;
        public void Invoke() { InvokePersistent(null); calls?.Invoke(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        event UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> a) => calls += a;
        public void RemoveAllListeners() => calls = null;
        public void Invoke(T0 v) { InvokePersistent(v); calls?.Invoke(v); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var p = eventData.position;
            foreach (var g in Engine.HierarchyOrder().Reverse())
            {
                if (g.layer != 5 || !g.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                var graphic = g.GetComponent<UI.Graphic>();
                if (graphic != null && graphic.enabled && rt.ScreenRect.Contains(p)) raycastResults.Add(new RaycastResult { gameObject = g });
            }
            var cam = Camera.main;
            if (cam != null)
                foreach (var h in Physics.RaycastAll(cam.ScreenPointToRay(p)))
                    raycastResults.Add(new RaycastResult { gameObject = h.collider.gameObject, distance = h.distance });
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        Material own;
        // Without a material of its own a graphic uses the default UI material.
        public Material material { get => own ?? (own = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); set => own = value; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field, so values outside 0 to 1 stay as set; Unity's fillAmount property clamps
        /// to that range.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float current;
        public float value
        {
            get => current;
            set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour { }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
        public int characterLimit;
        public TouchScreenKeyboardType keyboardType;
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing here; in Unity it forces every canvas to update its content at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Places the active children of its object in a grid at the end of each frame, from the top left.</summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing = Vector2.zero;
        public int constraintCount = 2;

        void LateUpdate()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || Engine.pendingDestroy.Contains(child.gameObject)) continue;
                // Always fills rows of constraintCount columns; Unity's GridLayoutGroup does so
                // only under the fixed column count constraint, and by default fits the columns to
                // the available width.
                int col = i % constraintCount, row = i / constraintCount;
                child.localPosition = new Vector3(cellSize.x / 2 + col * (cellSize.x + spacing.x), -cellSize.y / 2 - row * (cellSize.y + spacing.y), 0);
                if (child is RectTransform r) r.sizeDelta = cellSize;
                i++;
            }
        }
    }
}
