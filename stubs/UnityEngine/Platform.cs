// Stand-in for the phone side of Unity: touch input, time, screen, app data folder, PlayerPrefs,
// Resources, Debug, the Android bridge to the host's activity, asset bundles (stand-in format:
// a JSON list of GameObject box models and Materials) and UnityWebRequest over System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        // Fingers that are down; the host puts them down, moves and lifts them.
        static List<Touch> fingers = new List<Touch>();
        static readonly Dictionary<int, (Vector2 pos, TouchPhase? phase)> next = new Dictionary<int, (Vector2, TouchPhase?)>();
        static bool escapeNext, escape;

        public static int touchCount => fingers.Count;
        public static Touch GetTouch(int i) => i >= 0 && i < fingers.Count ? fingers[i] : throw new ArgumentException("Index out of bounds.");
        /// <summary>
        /// Only Escape is reported; any other key gives false here, unlike Unity, which reports
        /// each key the player releases.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) => k == KeyCode.Escape && escape;

        /// <summary>Host API: finger i is at pos in the next frame, with the given phase or the one its movement implies.</summary>
        public static void SetFinger(int i, Vector2 pos, TouchPhase? phase = null) => next[i] = (pos, phase);
        /// <summary>Host API: lifts finger i in the next frame (phase Ended).</summary>
        public static void Lift(int i) { var f = fingers.FirstOrDefault(t => t.fingerId == i); next[i] = (next.TryGetValue(i, out var n) ? n.pos : f.position, TouchPhase.Ended); }
        /// <summary>Host API: Escape is released in the next frame.</summary>
        public static void PressEscape() => escapeNext = true;
        /// <summary>Host API: finger i is no longer down, without an Ended frame.</summary>
        public static void Forget(int i) { fingers.RemoveAll(t => t.fingerId == i); next.Remove(i); }

        internal static void Clear() { fingers = new List<Touch>(); next.Clear(); escape = escapeNext = false; }

        internal static void BeginFrame()
        {
            escape = escapeNext; escapeNext = false;
            var now = new List<Touch>();
            foreach (var id in fingers.Select(f => f.fingerId).Union(next.Keys).OrderBy(i => i))
            {
                bool was = fingers.Any(f => f.fingerId == id);
                var old = fingers.FirstOrDefault(f => f.fingerId == id);
                var t = new Touch { fingerId = id, position = was ? old.position : Vector2.zero };
                if (next.TryGetValue(id, out var n)) t.position = n.pos;
                t.deltaPosition = was ? t.position - old.position : Vector2.zero;
                t.phase = n.phase ?? (!was ? TouchPhase.Began : t.deltaPosition.magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary);
                now.Add(t);
            }
            next.Clear();
            fingers = now;
        }

        internal static void EndFrame()
        {
            fingers.RemoveAll(f => f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled);
            escape = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is a fixed 1/30 second on every frame, whereas Unity gives the real time the last
        /// frame took.
        /// </summary>
        public static float deltaTime => 1f / 30f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 640 by 360 at 160 dpi that the host may overwrite, whereas Unity
        /// reports the device's own values.
        /// </summary>
        public static int width = 640, height = 360;
        public static float dpi = 160;
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Reload() => values = null;
        static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (System.IO.File.Exists(File))
                foreach (var l in System.IO.File.ReadAllLines(File)) { var p = l.Split('='); if (p.Length == 2) values[p[0]] = int.Parse(p[1]); }
            return values;
        }
        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each call rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit. This stub holds only int values.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing and only hands back an operation, whereas Unity frees assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class Debug
    {
        /// <summary>Host API: where Debug.Log lines go.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) => Output(message?.ToString() ?? "Null");
    }

    public class AndroidJavaObject
    {
        readonly Func<string, object> get;
        readonly Action<string, object[]> call;
        /// <summary>Host API: an object whose fields and methods the host answers.</summary>
        public AndroidJavaObject(Func<string, object> get, Action<string, object[]> call) { this.get = get; this.call = call; }
        public T Get<T>(string field) => (T)Convert.ChangeType(get(field), typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        public void Call(string method, params object[] args) => call(method, args);
    }

    public class AndroidJavaClass
    {
        /// <summary>Host API: the activity that started the player (UnityPlayer.currentActivity).</summary>
        public static AndroidJavaObject currentActivity;
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        /// <summary>
        /// Only UnityPlayer.currentActivity can be read; any other class or field throws, whereas
        /// Unity reads the static Java field.
        /// </summary>
        public T GetStatic<T>(string field) =>
            className == "com.unity3d.player.UnityPlayer" && field == "currentActivity" ? (T)(object)currentActivity : throw new InvalidOperationException("No " + className + "." + field);
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }

    /// <summary>
    /// Stand-in bundle: a JSON file {"assets":[{"type":"GameObject","name":..,"min":[x,y,z],"max":[x,y,z],
    /// "rotation":[x,y,z],"color":[r,g,b,a]},{"type":"Material","name":..,"color":[r,g,b,a]}]}.
    /// A GameObject asset is a box model with its own mesh and material.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        JsonElement[] assets;

        internal static AssetBundle LoadFromMemory(byte[] data)
        {
            try
            {
                var doc = JsonDocument.Parse(data);
                return new AssetBundle { assets = doc.RootElement.GetProperty("assets").EnumerateArray().ToArray() };
            }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// The file is read and parsed before the request is returned, whereas Unity loads the
        /// bundle over later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { assetBundle = LoadFromMemory(File.ReadAllBytes(path)) };

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest { asset = LoadAsset<T>(name) };

        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (var a in assets)
            {
                if (a.GetProperty("name").GetString() != name || a.GetProperty("type").GetString() != typeof(T).Name) continue;
                var mat = new Material(Shader.Find("Standard")) { name = name, color = a.TryGetProperty("color", out var c) ? ToColor(c) : Color.white };
                if (typeof(T) == typeof(Material)) return (T)(Object)mat;
                var go = new GameObject(name);
                Engine.MarkPrefab(go);
                go.AddComponent<MeshFilter>().sharedMesh = Mesh.Box(ToVector(a.GetProperty("min")), ToVector(a.GetProperty("max")));
                go.AddComponent<MeshRenderer>().sharedMaterial = mat;
                if (a.TryGetProperty("rotation", out var r)) go.transform.localRotation = Quaternion.Euler(ToVector(r));
                return (T)(Object)go;
            }
            return null;
        }

        /// <summary>
        /// Does nothing, whereas Unity frees the bundle and, given true, also the objects loaded
        /// from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }

        static float[] Floats(JsonElement e) => e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
        static Vector3 ToVector(JsonElement e) { var f = Floats(e); return new Vector3(f[0], f[1], f[2]); }
        static Color ToColor(JsonElement e) { var f = Floats(e); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Receive(byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public static AssetBundle GetContent(UnityWebRequest www) => www.downloadHandler.data == null ? null : AssetBundle.LoadFromMemory(www.downloadHandler.data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    /// <summary>The request runs to its end when it is sent (game time does not pass while it loads).</summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        readonly string url;
        public DownloadHandler downloadHandler;
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public float downloadProgress => isDone ? 1f : -1f;

        /// <summary>
        /// The method argument is ignored: SendWebRequest always sends GET, unlike Unity, which
        /// sends the verb it is given.
        /// </summary>
        public UnityWebRequest(string url, string method) { this.url = url; }
        // The request holds nothing once it is done (its HttpClient is disposed in SendWebRequest).
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                // A new client each time takes the current default proxy (http_proxy).
                using var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(20) };
                using var response = client.GetAsync(url).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) { isHttpError = true; error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase; }
                else downloadHandler?.Receive(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            }
            catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is System.Net.Sockets.SocketException)
            {
                isNetworkError = true; error = "Cannot connect to destination host";
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation();
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAssetBundle() };
    }
}
