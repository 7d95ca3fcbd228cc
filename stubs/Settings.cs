// The stand-ins' settings: what Unity's player, the phone and the outside services would supply.
// Each is read from the environment (or set by the example's options or a test) and has a default.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Settings
    {
        static string Env(string name, string def) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? def : v; }

        /// <summary>The project folder: the one holding Game.csproj and Assets/.</summary>
        public static readonly string ProjectDir = FindProject();
        static string FindProject()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        /// <summary>GAME_PLATFORM: Android (default), WindowsEditor, WindowsPlayer, IPhonePlayer.</summary>
        public static RuntimePlatform Platform = Enum.Parse<RuntimePlatform>(Env("GAME_PLATFORM", "Android"));
        /// <summary>GAME_PERSISTENT: the phone's app data folder.</summary>
        public static string PersistentDataPath = Path.GetFullPath(Env("GAME_PERSISTENT", Path.Combine(ProjectDir, "persistent")));
        /// <summary>GAME_STREAMING: what ships in the app's StreamingAssets.</summary>
        public static string StreamingAssetsPath = Path.GetFullPath(Env("GAME_STREAMING", Path.Combine(ProjectDir, "Assets", "StreamingAssets")));
        public static string ResourcesPath = Path.Combine(ProjectDir, "Assets", "Resources");
        /// <summary>GAME_SERVER: every http(s) URL the code names goes to this address (its host dropped, path kept).</summary>
        public static string ServerUrl = Env("GAME_SERVER", "http://127.0.0.1:5080/");
        /// <summary>GAME_OFFLINE=1: the phone has no network.</summary>
        public static bool Offline = Env("GAME_OFFLINE", "0") == "1";
        /// <summary>GAME_VERSION: the installed app's version.</summary>
        public static string Version = Env("GAME_VERSION", "1.0");
        /// <summary>GAME_BLE_DEVICES: the devices the Bluetooth drum plugin finds, "name;address" separated by commas.</summary>
        public static string BluetoothDevices = Env("GAME_BLE_DEVICES", "DDGBS-01;00:11:22:33:44:01,DDGBS-02;00:11:22:33:44:02,phone-x;00:11:22:33:44:03");
        /// <summary>GAME_WX_USER: the user the sign-in stand-in answers as, "unionid;nickname;headimgurl".</summary>
        public static string SignInUser = Env("GAME_WX_USER", "oUnion0001;drummer;http://avatar.example/uploadFiles/avatar/head.png");

        /// <summary>Maps a URL the code names onto the stand-in server: http(s)://host/path -> ServerUrl + path.</summary>
        public static string MapUrl(string url)
        {
            if (url == null) return null;
            int i = url.IndexOf("://", StringComparison.Ordinal);
            if (i < 0 || !url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) return url;
            int slash = url.IndexOf('/', i + 3);
            string path = slash < 0 ? "" : url.Substring(slash + 1);
            return ServerUrl.TrimEnd('/') + "/" + path;
        }
    }
}
