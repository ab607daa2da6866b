// Stand-in for Unity's meshes, materials, textures, renderers and cameras, and for
// ScreenCapture as a plain renderer: each pixel is the flat material colour of the first collider
// that the camera ray through it hits, else the camera's background colour.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];
        int[] tris = new int[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
        public int vertexCount => verts.Length;
        public Bounds bounds => Bounds.FromPoints(verts);
        internal Vector3[] RawVertices => verts;
        internal int[] RawTriangles => tris;
        public void Clear() { verts = norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0]; }

        /// <summary>A box mesh from min to max with Unity's cube layout (24 vertices, clockwise faces).</summary>
        internal static Mesh Box(Vector3 min, Vector3 max)
        {
            var v = new Vector3[24]; var n = new Vector3[24]; var u = new Vector2[24]; var t = new int[36];
            var c = (min + max) * 0.5f; var e = (max - min) * 0.5f;
            for (int f = 0; f < 6; f++)
            {
                int axis = f / 2; float s = f % 2 == 0 ? 1 : -1;
                var normal = Vector3.zero; normal[axis] = s;
                var a = Vector3.zero; a[(axis + 1) % 3] = 1; var b = Vector3.Cross(normal, a);
                var corners = new[] { -a - b, -a + b, a + b, a - b };
                for (int k = 0; k < 4; k++)
                {
                    var p = normal + corners[k];
                    v[f * 4 + k] = c + Vector3.Scale(p, e); n[f * 4 + k] = normal;
                    u[f * 4 + k] = new Vector2(k >= 2 ? 1 : 0, k == 1 || k == 2 ? 1 : 0);
                }
                int i0 = f * 4;
                bool cw = Vector3.Dot(Vector3.Cross(v[i0 + 1] - v[i0], v[i0 + 2] - v[i0]), normal) > 0;
                int[] order = cw ? new[] { 0, 1, 2, 0, 2, 3 } : new[] { 0, 2, 1, 0, 3, 2 };
                for (int k = 0; k < 6; k++) t[f * 6 + k] = i0 + order[k];
            }
            return new Mesh { name = "Cube", verts = v, norms = n, uvs = u, tris = t };
        }
        internal static Mesh Cube() => Box(Vector3.one * -0.5f, Vector3.one * 0.5f);
        internal Mesh Copy() { var m = (Mesh)Clone(); return m; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32, ETC2_RGB, ETC2_RGBA8 }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mipChain arguments are ignored: pixels are kept as float colours with no
        /// mip levels, whereas Unity stores the given format and, when asked, builds mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        void Resize(int w, int h) { this.width = w; this.height = h; pixels = Enumerable.Repeat(Color.white, w * h).ToArray(); }

        /// <summary>
        /// Coordinates outside the texture are always clamped, whereas Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        internal void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        /// <summary>
        /// Does nothing, whereas Unity compresses the texture's pixels in place.
        /// </summary>
        public void Compress(bool highQuality) { }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }

        byte[] Rgba()
        {
            var d = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    for (int k = 0; k < 4; k++)
                        d[((height - 1 - y) * width + x) * 4 + k] = (byte)Math.Round(Mathf.Clamp01(pixels[y * width + x][k]) * 255);
            return d;
        }

        public byte[] EncodeToJPG(int quality)
        {
            using var s = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality);
            return s.ToArray();
        }

        internal byte[] EncodeToPNG()
        {
            using var s = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s);
            return s.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect, pivot and pixelsPerUnit arguments are ignored, so the sprite keeps only the
        /// texture and its name; Unity uses them to cut out and place the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, name = texture.name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; mainTextureScale = source.mainTextureScale; name = source.name; }
        /// <summary>
        /// Only _Color is stored (as color); any other property and every SetFloat value are
        /// dropped, whereas Unity keeps them on the material for its shader.
        /// </summary>
        public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
        public void SetFloat(string property, float value) { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh current;
        bool owned;
        public Mesh sharedMesh { get => current; set { current = value; owned = false; } }
        // The first read after a shared mesh was set hands out the filter's own copy; a mesh set
        // through mesh is already the filter's own, so reading it back gives that mesh.
        public Mesh mesh
        {
            get
            {
                if (!owned && current != null) { var n = current.name; current = current.Copy(); current.name = n + " Instance"; }
                owned = true;
                return current;
            }
            set { current = value; owned = true; }
        }
        internal override void OnCloned() => owned = false;
    }

    public class Renderer : Component
    {
        Material current;
        bool owned;
        bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
        public Material sharedMaterial { get => current; set { current = value; owned = false; } }
        public Material material
        {
            get
            {
                if (!owned && current != null) current = new Material(current) { name = current.name + " (Instance)" };
                owned = true;
                return current;
            }
            set { current = value; owned = true; }
        }
        public Bounds bounds
        {
            get
            {
                var m = GetComponent<MeshFilter>()?.sharedMesh;
                if (m == null || m.vertexCount == 0) return new Bounds(transform.position, Vector3.zero);
                var b = m.bounds; var t = transform;
                return Bounds.FromPoints(Corners(b).Select(t.TransformPoint));
            }
        }
        internal static Vector3[] Corners(Bounds b) => Enumerable.Range(0, 8).Select(i =>
            new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z)).ToArray();
        internal override void OnCloned() => owned = false;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

        public static Camera main => allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        public static Camera[] allCameras => Engine.objects.Where(g => g.InScene && g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled && !c.destroyed).ToArray();

        float Aspect => (float)Screen.width / Screen.height;
        float HalfHeight(float depth) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * depth;
        Vector3 Local(Vector3 screen, float depth)
        {
            float nx = screen.x / Screen.width * 2 - 1, ny = screen.y / Screen.height * 2 - 1, h = HalfHeight(depth);
            return new Vector3(nx * h * Aspect, ny * h, depth);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * Local(p, p.z);
        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
        internal Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3((l.x / (h * Aspect) + 1) / 2 * Screen.width, (l.y / h + 1) / 2 * Screen.height, l.z);
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            var cam = Camera.main; int w = Screen.width, h = Screen.height;
            var tex = new Texture2D(w, h);
            var scene = Physics.Snapshot();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = cam.backgroundColor;
                    if (Physics.Cast(scene, cam.ScreenPointToRay(new Vector3(x + 0.5f, y + 0.5f, 0)), out var hit))
                    {
                        var m = hit.collider.GetComponent<Renderer>()?.sharedMaterial;
                        if (m != null) c = m.color;
                    }
                    c.a = 1; tex.SetPixel(x, y, c);
                }
            var path = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, tex.EncodeToPNG());
        }
    }
}
