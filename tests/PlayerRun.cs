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

    public static GameObject Find(string name) => Host.Find(name);
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static bool Active(string name) => Find(name).activeInHierarchy;
    public string File(string path) => Path.Combine(Data, path);
    public void Dispose() { try { Directory.Delete(Data, true); } catch (IOException) { } }
}
