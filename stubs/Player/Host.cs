// Stand-in for the Unity player and the Android app around it: starts the activity with the
// design's extras, runs frames, and turns the command lines that the README lists (frames, wait,
// touch, key, call, type, set, press, release, show) into input, calls and printed state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    readonly Dictionary<string, string> extras = new Dictionary<string, string>();
    readonly TextWriter output;
    readonly List<Action> messages = new List<Action>();
    public bool Ended { get; private set; }

    public Host(string[] args, TextWriter output)
    {
        this.output = output;
        for (int i = 0; i + 1 < args.Length; i += 2) extras[args[i].TrimStart('-')] = args[i + 1];
        Engine.Reset();
        Screen.width = 640; Screen.height = 360; Screen.dpi = 160;
        Application.persistentDataPath = Path.GetFullPath(Arg("data", "."));
        Debug.Output = line => output.WriteLine(line);
        Engine.OnException = e => output.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " at " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        var fields = new Dictionary<string, string>
        {
            ["myDesign"] = Arg("mode", "New"), ["designId"] = Arg("id", "demo"), ["designerId"] = Arg("designer", "u1"),
            ["designName"] = Arg("name", "Demo"), ["myLength"] = Arg("length", "12"), ["myWidth"] = Arg("width", "10"), ["myHeight"] = Arg("height", "9"),
        };
        AndroidJavaClass.currentActivity = new AndroidJavaObject(f => fields[f], Activity);
        Scene.Build();
    }

    string Arg(string name, string fallback) => extras.TryGetValue(name, out var v) ? v : fallback;

    void Activity(string method, object[] args)
    {
        output.WriteLine("activity: " + method);
        if (method == "goBack") Ended = true;
        if (method != "imageCapture") return;
        var camera = Arg("camera-image", null);
        string result = "captureCancelled";
        if (camera != null)
        {
            var folder = Path.Combine(Application.persistentDataPath, Arg("id", "demo"));
            Directory.CreateDirectory(folder);
            File.Copy(camera, Path.Combine(folder, "cameraImage.jpg"), true);
            result = "captureSuccess";
        }
        // UnitySendMessage from the Android side arrives after the current frame.
        messages.Add(() => Object.FindObjectOfType<ApplyImage>().LoadCameraImage(result));
    }

    public void Frame(Action events = null)
    {
        Engine.Step(events);
        var pending = messages.ToList(); messages.Clear();
        foreach (var m in pending) m();
    }

    /// <summary>Runs frames until the loading screen is gone or the design can't be opened.</summary>
    public int Start()
    {
        int n = 0;
        while (n < 3000 && !Ended && (n == 0 || Find("HomeScreenCanvas").activeSelf && !Find("exitUnity").activeSelf)) { Frame(); n++; }
        return n;
    }

    public void Run(TextReader input)
    {
        string line;
        while (!Ended && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            try { Execute(line.Trim()); }
            catch (Exception e) { output.WriteLine("error: " + e.Message); }
        }
    }

    public static GameObject Find(string name) =>
        Engine.objects.Where(g => g.name == name && g.InScene).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException("no object " + name);

    public static Vector2 ScreenPoint(string p)
    {
        if (!p.StartsWith("@")) { var xy = p.Split(','); return new Vector2(F(xy[0]), F(xy[1])); }
        var g = Find(p.Substring(1));
        if (g.transform is RectTransform rt) { var r = rt.ScreenRect; return new Vector2(r.x + r.width / 2, r.y + r.height / 2); }
        return Camera.main.WorldToScreenPoint(g.GetComponent<Renderer>().bounds.center);
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public void Execute(string line)
    {
        var words = line.Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames": for (int i = int.Parse(rest); i > 0 && !Ended; i--) Frame(); break;
            case "wait": for (int i = (int)Math.Ceiling(F(rest) / Time.deltaTime - 1e-3); i > 0 && !Ended; i--) Frame(); break;
            case "touch":
                // Object names may hold spaces: a point runs up to its phase word.
                int count = 0; var point = new List<string>();
                foreach (var word in rest.Split(' '))
                    if (point.Count > 0 && Enum.TryParse<TouchPhase>(word, out var phase)) { Input.SetFinger(count++, ScreenPoint(string.Join(" ", point)), phase); point.Clear(); }
                    else point.Add(word);
                for (int i = count; i < 3; i++) Input.Forget(i);
                Frame();
                break;
            case "key": Input.PressEscape(); Frame(); break;
            case "call": Frame(() => Call(rest)); break;
            case "type":
                var t = rest.Split(' ', 2);
                var field = Find(t[0]).GetComponent<InputField>();
                Frame(() => { field.text = t.Length > 1 ? t[1] : ""; field.onEndEdit.Invoke(field.text); });
                break;
            case "set":
                var s = rest.Split(' ');
                var target = Find(s[0]);
                if (!target.activeInHierarchy) throw new ArgumentException(s[0] + " is not active");
                Frame(() => { if (target.GetComponent<Slider>() is Slider slider) slider.value = F(s[1]); else target.GetComponent<Scrollbar>().value = F(s[1]); });
                break;
            case "press":
            case "release":
                var pressed = Find(rest);
                var data = new PointerEventData(EventSystem.current) { position = ScreenPoint("@" + rest) };
                if (words[0] == "press") Input.SetFinger(0, data.position, TouchPhase.Began); else Input.Lift(0);
                Frame(() =>
                {
                    foreach (var c in pressed.components.ToList())
                        if (words[0] == "press" && c is IPointerDownHandler d) d.OnPointerDown(data);
                        else if (words[0] == "release" && c is IPointerUpHandler u) u.OnPointerUp(data);
                });
                break;
            case "show": Show(Find(rest), 0); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    void Call(string rest)
    {
        // [Name/]Type.Method [ARG]; the name may hold '/' and spaces.
        var m = System.Text.RegularExpressions.Regex.Match(rest, @"^(?:(.+?)/)?(\w+)\.(\w+)(?: (.*))?$");
        string objectName = m.Groups[1].Success ? m.Groups[1].Value : null, typeName = m.Groups[2].Value, methodName = m.Groups[3].Value;
        var parts = m.Groups[4].Success ? new[] { "", m.Groups[4].Value } : new[] { "" };
        var type = typeof(EditWall).Assembly.GetTypes().Concat(typeof(Object).Assembly.GetTypes()).First(t => t.Name == typeName);
        var target = objectName != null ? Find(objectName).GetComponent(type)
            : Engine.objects.Where(g => g.InScene).OrderByDescending(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).First(m => m.Name == methodName && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
        var args = parts.Length > 1 ? new[] { Argument(parts[1], method.GetParameters()[0].ParameterType) } : new object[0];
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { Engine.OnException(e.InnerException); }
    }

    static object Argument(string text, Type type)
    {
        if (typeof(BaseEventData).IsAssignableFrom(type)) return new PointerEventData(EventSystem.current) { position = ScreenPoint(text) };
        if (text.StartsWith("@")) return Find(text.Substring(1));
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    void Show(GameObject g, int depth)
    {
        var t = g.transform;
        var line = new List<string> { new string(' ', depth * 2) + g.name, g.activeSelf ? "active" : "inactive", "pos " + V(t.position), "rot " + V(t.eulerAngles), "scale " + V(t.localScale) };
        foreach (var c in g.components.Where(c => !c.destroyed))
            switch (c)
            {
                case Text x: line.Add($"Text{(x.enabled ? "" : "(disabled)")} \"{x.text}\""); break;
                case Image x: line.Add($"Image{(x.enabled ? "" : "(disabled)")} {C(x.color)} sprite {(x.sprite ? x.sprite.texture.width + "x" + x.sprite.texture.height : "none")} fill {x.fillAmount:0.###}"); break;
                case Button x: line.Add("Button " + (x.interactable ? "interactable" : "not interactable") + (x.enabled ? "" : " (disabled)")); break;
                case Slider x: line.Add($"Slider {x.value:0.###} [{x.minValue:0.###}, {x.maxValue:0.###}]"); break;
                case Scrollbar x: line.Add($"Scrollbar {x.value:0.###}"); break;
                case InputField x: line.Add($"InputField \"{x.text}\""); break;
                case Renderer x:
                    var m = x.sharedMaterial;
                    line.Add($"Renderer {(x.enabled ? "enabled" : "disabled")} material {m?.name} {(m == null ? "" : C(m.color))}" + (m?.mainTexture != null ? $" texture {m.mainTexture.width}x{m.mainTexture.height}" : "")); break;
                case MeshFilter x: line.Add("Mesh " + (x.sharedMesh ? x.sharedMesh.vertexCount + " vertices" : "none")); break;
                case BoxCollider x: line.Add("BoxCollider " + (x.enabled ? "enabled" : "disabled")); break;
                case MeshCollider x: line.Add("MeshCollider " + (x.enabled ? "enabled" : "disabled")); break;
                case cakeslice.OutLine x: line.Add("OutLine " + (x.enabled ? "enabled" : "disabled")); break;
                case Camera x: line.Add(x.orthographic ? $"Camera orthographic size {x.orthographicSize:0.##}" : $"Camera fov {x.fieldOfView:0.##}"); break;
            }
        output.WriteLine(string.Join(" | ", line));
        foreach (Transform child in t) Show(child.gameObject, depth + 1);
    }

    static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    static string C(Color c) => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", c.r, c.g, c.b, c.a);
}
