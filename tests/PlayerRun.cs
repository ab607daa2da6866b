using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Drives the Player's scene and command reader in this process, as the README's start does.
public sealed class PlayerRun : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "room-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Output = new StringWriter();
    public Host Host;

    public PlayerRun(string mode = "New", string id = "demo", params string[] more)
    {
        Directory.CreateDirectory(Data);
        if (mode != null) Open(mode, id, more);
    }

    // The sample app data (stubs/data) copied to the data folder, and the model server stand-in
    // serving stubs/models, reached through the default proxy as http_proxy does.
    static readonly string Stubs = FindStubs();
    public static readonly StringWriter ServerLog = new StringWriter();
    static ModelServer server;

    static string FindStubs()
    {
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "data"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "stubs");
    }

    public static PlayerRun WithData(bool serverUp = true)
    {
        server ??= new ModelServer(0, Path.Combine(Stubs, "models"), ServerLog);
        System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:" + (serverUp ? server.Port : 1));
        var run = new PlayerRun(null);
        foreach (var file in Directory.GetFiles(Path.Combine(Stubs, "data"), "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(run.Data, Path.GetRelativePath(Path.Combine(Stubs, "data"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            System.IO.File.Copy(file, target);
        }
        return run;
    }

    public PlayerRun Open(string mode, string id = "demo", params string[] more)
    {
        var args = new[] { "--data", Data, "--mode", mode, "--id", id, "--length", "12", "--width", "10", "--height", "9" };
        Host = new Host(args.Concat(more).ToArray(), Output);
        Host.Start();
        return this;
    }

    public string Run(params string[] commands)
    {
        Output.GetStringBuilder().Clear();
        Host.Run(new StringReader(string.Join("\n", commands)));
        return Output.ToString();
    }

    public static PlayerRun OpenList(string category, bool serverUp = true)
    {
        var run = WithData(serverUp).Open("New");
        run.Run("call UICanvasController.OpenCloseIcons insertObject", "wait 1.1", $"call ListController.OpenCategory @{category}");
        return run;
    }

    // Holds a finger on a list item until its bundle loads, moves it to the drop point and lifts it.
    public void Insert(string item, string drop)
    {
        var xy = drop.Split(',');
        Run($"touch @{item} Began", "frames 15", $"touch {drop} Moved", $"touch {xy[0]},{int.Parse(xy[1]) + 2} Moved", $"touch {drop} Ended", "frames 2");
    }

    // Runs the action under a culture with a decimal comma, as a phone set to German does.
    public static void WithDecimalComma(Action action)
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { action(); } finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    public static Transform[] Objects => Find("RoomObjects").transform.Cast<Transform>().ToArray();
    public static GameObject Find(string name) => Host.Find(name);
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static bool Active(string name) => Find(name).activeInHierarchy;
    public string File(string path) => Path.Combine(Data, path);
    public void Dispose() { try { Directory.Delete(Data, true); } catch (IOException) { } }
}
