// Stand-in for Unity's physics: box and mesh colliders, Physics.Raycast (nearest hit on an
// enabled collider of an active object; mesh colliders hit front faces, as Unity's default) and a
// plain gravity for Rigidbody (falls until its bounds meet another enabled collider below it; a small
// overlap from above is pushed out on top).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public abstract Bounds bounds { get; }
        internal abstract bool Raycast(Ray ray, out RaycastHit hit);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one, center = Vector3.zero;
        internal override void OnAdded()
        {
            var m = GetComponent<MeshFilter>()?.sharedMesh;
            if (m != null && m.vertexCount > 0) { var b = m.bounds; size = b.size; center = b.center; }
        }
        public override Bounds bounds => Bounds.FromPoints(Renderer.Corners(new Bounds(center, size)).Select(transform.TransformPoint));

        internal override bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var t = transform;
            var o = t.InverseTransformPoint(ray.origin);
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            var b = new Bounds(center, size);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0) return false;
            var local = o + d * tmin;
            var n = Vector3.zero; n[axis] = d[axis] > 0 ? -1 : 1;
            hit.point = t.TransformPoint(local);
            hit.distance = Vector3.Distance(hit.point, ray.origin);
            hit.normal = t.TransformDirection(n);
            hit.collider = this;
            return true;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// convex is never read here: raycasts always test the mesh's own front-facing triangles,
        /// unlike Unity, where a convex mesh collider uses the mesh's convex hull.
        /// </summary>
        public bool convex;
        internal override void OnAdded() => sharedMesh = GetComponent<MeshFilter>()?.sharedMesh;
        internal Vector3[] World() => sharedMesh == null || sharedMesh.destroyed ? new Vector3[0] : sharedMesh.RawVertices.Select(transform.TransformPoint).ToArray();
        public override Bounds bounds { get { var w = World(); return w.Length == 0 ? new Bounds(transform.position, Vector3.zero) : Bounds.FromPoints(w); } }

        internal override bool Raycast(Ray ray, out RaycastHit hit) => Cast(World(), ray, out hit);

        internal bool Cast(Vector3[] w, Ray ray, out RaycastHit hit)
        {
            hit = default; float best = float.MaxValue;
            if (w.Length == 0) return false;
            var tri = sharedMesh.RawTriangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = w[tri[i]], b = w[tri[i + 1]], c = w[tri[i + 2]];
                var n = Vector3.Cross(b - a, c - a);
                if (Vector3.Dot(n, ray.direction) >= 0) continue;
                var e1 = b - a; var e2 = c - a; var p = Vector3.Cross(ray.direction, e2); float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                var s = ray.origin - a; float u = Vector3.Dot(s, p) / det; if (u < 0 || u > 1) continue;
                var q = Vector3.Cross(s, e1); float v = Vector3.Dot(ray.direction, q) / det; if (v < 0 || u + v > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t >= 0 && t < best) { best = t; hit.normal = n.normalized; }
            }
            if (best == float.MaxValue) return false;
            hit.distance = best; hit.point = ray.GetPoint(best); hit.collider = this;
            return true;
        }
    }

    public sealed class Rigidbody : Component
    {
        /// <summary>
        /// drag, angularDrag and freezeRotation are never read. The body only falls straight down,
        /// at a speed that grows by 9.81 per second, and never turns. In Unity, drag slows the body
        /// and freezeRotation stops physics from turning it.
        /// </summary>
        public float drag, angularDrag;
        public bool freezeRotation;
        float speed;

        internal static void Simulate()
        {
            foreach (var rb in Engine.objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
                rb.Fall();
        }

        void Fall()
        {
            var own = Engine.Subtree(gameObject).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
            if (own.Count == 0) return;
            var b = Union(own.Select(c => c.bounds));
            float floorTop = float.NegativeInfinity;
            foreach (var c in Physics.Colliders().Where(c => !own.Contains(c)))
            {
                var o = c.bounds;
                // side > 0: the two overlap seen from above. A collider the object sinks into from above, less
                // deep than to any side of it, pushes it out on top.
                float sink = o.max.y - b.min.y, side = Math.Min(Math.Min(o.max.x - b.min.x, b.max.x - o.min.x), Math.Min(o.max.z - b.min.z, b.max.z - o.min.z));
                if (side > 0 && (sink <= 1e-3f || sink < side && o.min.y < b.min.y)) floorTop = Math.Max(floorTop, o.max.y);
            }
            speed += 9.81f * Time.deltaTime;
            float drop = Math.Min(speed * Time.deltaTime, b.min.y - floorTop);
            if (Math.Abs(drop) <= 1e-5f) { speed = 0; return; }
            transform.position -= new Vector3(0, drop, 0);
        }

        static Bounds Union(IEnumerable<Bounds> all) => Bounds.FromPoints(all.SelectMany(x => new[] { x.min, x.max }));
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> Colliders() =>
            Engine.objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);

        internal sealed class Scene { internal List<(Collider c, Vector3[] w, Bounds b)> items = new List<(Collider, Vector3[], Bounds)>(); }

        internal static Scene Snapshot()
        {
            var s = new Scene();
            foreach (var c in Colliders()) { var w = c is MeshCollider m ? m.World() : null; s.items.Add((c, w, c.bounds)); }
            return s;
        }

        internal static bool Cast(Scene s, Ray ray, out RaycastHit best)
        {
            best = default; bool any = false;
            foreach (var (c, w, b) in s.items)
            {
                if (!RayHitsBox(ray, b)) continue;
                RaycastHit h;
                bool ok = c is MeshCollider m ? m.Cast(w, ray, out h) : c.Raycast(ray, out h);
                if (ok && (!any || h.distance < best.distance)) { best = h; any = true; }
            }
            return any;
        }

        static bool RayHitsBox(Ray r, Bounds b)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = b.min[i] - 1e-3f, hi = b.max[i] + 1e-3f;
                if (Math.Abs(r.direction[i]) < 1e-12f) { if (r.origin[i] < lo || r.origin[i] > hi) return false; continue; }
                float t1 = (lo - r.origin[i]) / r.direction[i], t2 = (hi - r.origin[i]) / r.direction[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) => Cast(Snapshot(), ray, out hit);
        /// <summary>
        /// Results come back as a list sorted nearest first, whereas Unity's RaycastAll returns an
        /// array in no set order.
        /// </summary>
        internal static List<RaycastHit> RaycastAll(Ray ray)
        {
            var list = new List<RaycastHit>();
            foreach (var c in Colliders()) if (c.Raycast(ray, out var h)) list.Add(h);
            return list.OrderBy(h => h.distance).ToList();
        }
    }
}
