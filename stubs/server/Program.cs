// Stand-in of the game's web servers: the console start (--port N, --data DIR), running until killed.
using System;
using System.Threading;

/// <summary>
/// Serves a data folder on loopback until Ctrl+C or process exit, then stops.
/// </summary>
internal static class Program
{
    static int Main(string[] args)
    {
        int port = 5080;
        string data = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--data") data = args[++i];
        }
        data ??= StubServer.FindDataDir();
        var server = StubServer.Start($"http://127.0.0.1:{port}/", data, line => Console.WriteLine(line));
        Console.WriteLine($"serving {data} at {server.Prefix}");
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => done.Set();
        done.Wait();
        server.Stop();
        return 0;
    }
}
