// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, coroutines and the frame loop. Engine is the small host-side API that the Player
// and the tests call (reset the scene, run a frame, mark prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o) { if (!IsNull(o)) Engine.pendingDestroy.Add(o); }
        /// <summary>
        /// The delay t is ignored here, so the object goes at the end of the current frame; Unity
        /// waits t seconds before destroying it.
        /// </summary>
        public static void Destroy(Object o, float t) => Destroy(o);
        /// <summary>
        /// For a component this only marks it destroyed and leaves it in its object's component
        /// list without calling OnDisable, while Unity removes it at once and calls OnDisable and
        /// OnDestroy.
        /// </summary>
        public static void DestroyImmediate(Object o, bool allowDestroyingAssets = false) { if (!IsNull(o)) o.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// A component passed here is copied alone by MemberwiseClone, still pointing at the
        /// original game object and not attached to any; Unity clones the component's whole game
        /// object and returns the matching component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();
        internal virtual Object Clone() { var c = (Object)MemberwiseClone(); c.destroyed = false; return c; }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        public override string ToString() => name;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The required type is ignored in this stub, so AddComponent never adds it; Unity adds the
    /// required component along with the one asked for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    /// <summary>
    /// CreatePrimitive ignores its argument and always builds a cube named "Cube"; Unity's enum
    /// also has Sphere, Capsule, Cylinder, Plane and Quad.
    /// </summary>
    public enum PrimitiveType { Cube }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, isPrefab, awakened;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            var rt = types.Contains(typeof(RectTransform));
            Attach(rt ? new RectTransform() : new Transform());
            foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene { get { var t = transform; while (t.parent != null) t = t.parent; return !t.gameObject.isPrefab && !destroyed; } }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject("Cube");
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Cube();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            go.AddComponent<BoxCollider>();
            return go;
        }

        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            c.OnAdded();
            if (activeInHierarchy && InScene) Engine.Activate(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            var before = Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList();
            activeSelfField = value;
            if (!InScene) return;
            if (value) foreach (var g in Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList()) foreach (var c in g.components.ToList()) Engine.Activate(g, c);
            else foreach (var g in before) foreach (var c in g.components.ToList()) Engine.Deactivate(c);
        }

        /// <summary>
        /// Only an exact name match is found here; Unity's Find also accepts a path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.InScene && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.InScene && g.activeInHierarchy).ToArray();

        /// <summary>
        /// OnDestroy is never called on the destroyed scripts here, while Unity calls it on each
        /// script that was awakened.
        /// </summary>
        internal override void DestroyNow()
        {
            foreach (var g in Engine.Subtree(this).ToList())
            {
                foreach (var c in g.components.ToList()) { if (g.activeInHierarchy) Engine.Deactivate(c); c.destroyed = true; }
                g.destroyed = true;
                Engine.objects.Remove(g);
            }
            transform.SetParentRaw(null);
        }

        internal override Object Clone()
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(this, null, map);
            foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) ((Component)pair.Value).CopyFields(c, map);
            copy.name = name + "(Clone)";
            if (copy.activeInHierarchy && copy.InScene)
                foreach (var g in Engine.Subtree(copy).Where(g => g.activeInHierarchy).ToList()) foreach (var c in g.components.ToList()) Engine.Activate(g, c);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.activeSelfField = src.activeSelfField; g.tag = src.tag; g.layer = src.layer;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g; g.components.Add(n); map[c] = n;
            }
            var t = g.transform; var st = src.transform;
            t.CopyTransform(st);
            if (parent != null) t.SetParentRaw(parent);
            foreach (var child in st.children.ToList()) CloneTree(child.gameObject, t, map);
            return g;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void OnAdded() { }
        internal virtual void OnCloned() { }

        // Copies what Unity's Instantiate copies: engine components whole, script components their
        // serialized fields; references into the cloned hierarchy are re-pointed at the clones.
        internal void CopyFields(Component src, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A clone's scripts get their own Awake and Start, as any new object's do.
                    if (f.Name == nameof(owner) || f.FieldType == typeof(GameObject) && f.DeclaringType == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    if (!engine && !(f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.IsInitOnly && !engine) continue;
                    f.SetValue(this, Engine.CopyValue(f.GetValue(src), map));
                }
            OnCloned();
        }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (gameObject.activeInHierarchy && gameObject.InScene && this is MonoBehaviour m && m.awakened)
                    Engine.Call(m, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitingOn;
        internal float waitUntil;
        internal int frame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            // The coroutine starts even when the script's game object is inactive; Unity logs an
            // error in that case and does not start it.
            Engine.Advance(c);
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentField; set => SetParent(value); }
        public void SetParent(Transform p)
        {
            var pos = position; var rot = rotation; var scale = lossyScale;
            SetParentRaw(p);
            rotation = rot; position = pos;
            var ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        internal void SetParentRaw(Transform p)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }

        internal void CopyTransform(Transform s)
        {
            localPosition = s.localPosition; localRotation = s.localRotation; localScale = s.localScale;
            if (this is RectTransform r && s is RectTransform o) { r.sizeDelta = o.sizeDelta; r.pivot = o.pivot; }
        }

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
        internal Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            var l = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentField == null ? l : parentField.TransformPoint(l);
        }
        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            var p = parentField == null ? w : parentField.InverseTransformPoint(w);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Host API: empties the scene and resets time and input.</summary>
        public static void Reset()
        {
            objects = new List<GameObject>(); coroutines = new List<Coroutine>(); pendingDestroy = new List<Object>();
            Time.time = 0; Time.frameCount = 0; Input.Clear(); PlayerPrefs.Reload();
        }

        /// <summary>Host API: keeps the object and its children out of the scene (a prefab or bundle asset).</summary>
        public static void MarkPrefab(GameObject g) => g.isPrefab = true;

        /// <summary>Host API: called for every exception thrown by a script; Unity logs it and goes on.</summary>
        public static Action<Exception> OnException = e => Console.Error.WriteLine(e);

        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList()) foreach (var d in Subtree(c.gameObject)) yield return d;
        }

        internal static IEnumerable<GameObject> HierarchyOrder() =>
            objects.Where(g => g.transform.parent == null && g.InScene).ToList().SelectMany(Subtree);

        internal static void Call(MonoBehaviour m, string method)
        {
            var key = (m.GetType(), method);
            if (!methods.TryGetValue(key, out var mi))
            {
                for (var t = m.GetType(); t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = mi;
            }
            if (mi == null) return;
            try { mi.Invoke(m, null); }
            catch (TargetInvocationException e) { OnException(e.InnerException); }
        }

        internal static void Activate(GameObject g, Component c)
        {
            if (!(c is MonoBehaviour m) || c.destroyed) return;
            if (!m.awakened) { m.awakened = true; Call(m, "Awake"); }
            if (m.enabled && g.activeInHierarchy && !c.destroyed) Call(m, "OnEnable");
        }

        internal static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            if (m.awakened && m.enabled) Call(m, "OnDisable");
            foreach (var co in coroutines.Where(co => co.owner == m)) co.done = true;
        }

        static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy && m.gameObject.InScene;

        internal static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                c.waitingOn = c.routine.Current;
                if (c.waitingOn is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
            }
            catch (Exception e) { c.done = true; OnException(e); }
        }

        static bool Ready(Coroutine c)
        {
            if (c.frame >= Time.frameCount) return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= c.waitUntil - 1e-4f;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        /// <summary>Host API: runs one frame: Start of new scripts, physics, the UI events that the host hands
        /// in (as the EventSystem sends them, first), Update, coroutines, LateUpdate, then pending destroys.</summary>
        public static void Step(Action events = null)
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            StartNew();
            // No script's FixedUpdate is called anywhere in this frame loop; Unity calls
            // FixedUpdate zero or more times per frame, before Update.
            Rigidbody.Simulate();
            events?.Invoke();
            foreach (var m in Scripts().Where(m => m.started).ToList()) if (Live(m)) Call(m, "Update");
            foreach (var c in coroutines.ToList()) if (!c.done && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            StartNew();
            foreach (var m in Scripts().Where(m => m.started).ToList()) if (Live(m)) Call(m, "LateUpdate");
            FlushDestroys();
            Input.EndFrame();
        }

        static void StartNew()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var m in Scripts().Where(m => !m.started && Live(m)).ToList())
                    if (!m.started && Live(m)) { m.started = true; again = true; Call(m, "Start"); }
            }
        }

        internal static void FlushDestroys()
        {
            var list = pendingDestroy; pendingDestroy = new List<Object>();
            foreach (var o in list)
            {
                if (o.destroyed) continue;
                if (o is Component c && !(c is Transform)) { if (c.gameObject.activeInHierarchy) Deactivate(c); c.gameObject.components.Remove(c); }
                o.DestroyNow();
            }
        }

        static IEnumerable<MonoBehaviour> Scripts() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>();

        internal static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o when map.TryGetValue(o, out var n): return n;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case Array a: return a.Clone();
                case IList l when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) copy.Add(x);
                    return copy;
                default: return v;
            }
        }
    }
}
