// 示例程序（Unity 播放器的部分）：dotnet run --project example -- <scene> [options]
// 打开场景，实时跑帧，读入键入的命令（见 Commands.Help），打印日志、提示和场景切换。
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    const string Usage = "usage: example <scene> [--platform Android|WindowsEditor] [--persistent DIR] [--streaming DIR] [--server URL] [--ble \"name;addr,...\"] [--user \"unionid;nick;headurl\"] [--offline]";

    public static int Main(string[] args)
    {
        if (args.Length == 0) { Console.WriteLine(Usage); Console.WriteLine(Commands.Help); return 2; }
        for (int i = 1; i < args.Length; i++)
        {
            string v = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--platform": Settings.Platform = Enum.Parse<RuntimePlatform>(v); i++; break;
                case "--persistent": Settings.PersistentDataPath = System.IO.Path.GetFullPath(v); i++; break;
                case "--streaming": Settings.StreamingAssetsPath = System.IO.Path.GetFullPath(v); i++; break;
                case "--server": Settings.ServerUrl = v; i++; break;
                case "--ble": Settings.BluetoothDevices = v; i++; break;
                case "--user": Settings.SignInUser = v; i++; break;
                case "--offline": Settings.Offline = true; break;
                default: Console.WriteLine(Usage); return 2;
            }
        }
        Engine.Output = line => { lock (Console.Out) Console.WriteLine(line); };
        SceneBuilder.Install();
        Engine.LoadScene(args[0]);

        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!Application.HasQuit)
        {
            if (lines.TryTake(out var line, 0))
            {
                Engine.Output("> " + line);
                try { if (!Commands.Execute(line)) break; }
                catch (Exception e) { Engine.Output("[command error] " + (e.InnerException ?? e).Message); }
                continue;
            }
            if (lines.IsCompleted) break;
            Engine.Run(1f / 60);
        }
        return 0;
    }
}
