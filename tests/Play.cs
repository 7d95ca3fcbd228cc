// Test harness: each test opens a scene through the example's scene builder on a fresh persistent
// folder, with the server stand-in running in this process, and drives it with the example's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play
{
    static StubServer s_server;
    // One folder in the test build's output holds the server's copy of its data and each test's persistent folder;
    // the next run clears it before it starts.
    static readonly string s_root = Path.Combine(AppContext.BaseDirectory, "drumtest");
    public readonly List<string> Log = new List<string>();
    public readonly string Persistent;
    /// <summary>The server stand-in, started on first use in this process on a copy of its data folder.</summary>
    public static StubServer Server
    {
        get
        {
            if (s_server != null) return s_server;
            var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
            if (Directory.Exists(s_root)) Directory.Delete(s_root, true);
            string data = Path.Combine(s_root, "data"), from = StubServer.FindDataDir();
            foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(data, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                System.IO.File.Copy(f, to);
            }
            s_server = StubServer.Start("http://127.0.0.1:" + port + "/", data);
            AppDomain.CurrentDomain.ProcessExit += (_, _) => s_server.Stop();
            return s_server;
        }
    }

    public Play(string scene, RuntimePlatform platform = RuntimePlatform.Android, Action<string> before = null)
    {
        Settings.ServerUrl = Server.Prefix;
        Engine.Reset();
        Persistent = Path.Combine(s_root, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Persistent);
        Settings.PersistentDataPath = Persistent;
        Settings.Platform = platform;
        Settings.Offline = false;
        Application.HasQuit = false;
        Engine.Output = line => { lock (Log) Log.Add(line); };
        SceneBuilder.Install();
        before?.Invoke(Persistent);
        Engine.LoadScene(scene);
    }

    public void Do(params string[] commands) { foreach (var c in commands) Commands.Execute(c); }
    public bool Until(Func<bool> cond, float seconds = 10) => Engine.Run(seconds, cond);
    public void Wait(float seconds) => Engine.Run(seconds);
    public GameObject Obj(string name) => Commands.Object(name);
    public bool Active(string name) => UnityEngine.Object.FindObjectsOfType<GameObject>().Any(g => g.name == name);
    public string Text(string name) => Obj(name).GetComponent<Text>().text;
    public T Get<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
    /// <summary>A user data file (pTool's type 1 folder) and a resource path (type 2).</summary>
    public string File(string name) => System.IO.File.ReadAllText(Path.Combine(Persistent, "_datas/_users", name));
    public static string Res(string persistent, string name) { var d = Path.Combine(persistent, "_datas/_res"); Directory.CreateDirectory(d); return Path.Combine(d, name); }
    public bool Logged(string part) { lock (Log) return Log.Any(l => l.Contains(part)); }
    public static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);
}
