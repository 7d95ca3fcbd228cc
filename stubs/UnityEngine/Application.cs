// Stand-in for Unity's Application, Screen, TextAsset and Resources: platform, paths and version come from Settings; Resources.Load reads Assets/Resources, then prefabs the example registered, else makes a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Set by Quit (the example ends when it sees it).</summary>
        public static bool HasQuit;
        /// <summary>
        /// The platform comes from Settings and not from the machine running the code, as it does
        /// in Unity.
        /// </summary>
        public static RuntimePlatform platform => Settings.Platform;
        public static string persistentDataPath { get { Directory.CreateDirectory(Settings.PersistentDataPath); return Settings.PersistentDataPath; } }
        public static string streamingAssetsPath => Settings.StreamingAssetsPath;
        public static string dataPath => Path.Combine(Settings.ProjectDir, "Assets");
        public static string version => Settings.Version;
        /// <summary>
        /// This only gives NotReachable or ReachableViaLocalAreaNetwork, chosen by
        /// Settings.Offline. Unity reports the device's actual connection, carrier data included.
        /// </summary>
        public static NetworkReachability internetReachability => Settings.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only sets HasQuit and prints a line. Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { HasQuit = true; Engine.Output("[quit]"); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// The screen size stays 1920 by 1080 until SetResolution is called, whatever the display.
        /// Unity reports the real screen size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public class TextAsset : Object
    {
        internal byte[] _bytes;
        public byte[] bytes => _bytes;
        public string text => Transfer.Text(_bytes);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, List<Object>> s_loaded = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The example registers its prefabs (made inside Engine.Building()) under the paths the scripts load.</summary>
        public static void Register(string path, Object asset) { s_registered[Key(path)] = asset; s_loaded.Remove(Key(path)); }
        static string Key(string path) => path.Replace('\\', '/').Trim('/');

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance; string key = Key(path);
            if (!s_loaded.TryGetValue(key, out var list)) s_loaded[key] = list = new List<Object>();
            var o = list.FirstOrDefault(x => x && type.IsInstanceOfType(x));
            if (o != null) return o;
            string name = key.Substring(key.LastIndexOf('/') + 1);
            o = Files(key).Select(f => FromFile(f, name, type)).FirstOrDefault(x => x != null);
            if (o == null && s_registered.TryGetValue(key, out var r) && r && type.IsInstanceOfType(r)) o = r;
            // When no file and no registered asset matches, Placeholder makes a blank object
            // instead: a GameObject, a Material, a 100x100 texture or sprite, or a silent clip of
            // 2 * 44100 samples at 44100 Hz, which is 2 s long. Unity's Load returns null for a
            // missing path.
            o ??= Placeholder(name, type);
            if (o != null) list.Add(o);
            return o;
        }

        // Files under the Resources folder named like the path with any extension (case ignored, as on the phone).
        static IEnumerable<string> Files(string key)
        {
            var parts = key.Split('/');
            string dir = Settings.ResourcesPath;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
            if (dir == null || !Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)).OrderBy(f => f);
        }

        static bool Gives(Type want, Type made) => want.IsAssignableFrom(made);

        static Object FromFile(string file, string name, Type type)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".jpeg":
                    bool sprite = Gives(type, typeof(Sprite)) && !Gives(type, typeof(Texture2D));
                    if (!sprite && !Gives(type, typeof(Texture2D))) return null;
                    var tex = new Texture2D(2, 2);
                    if (!tex.LoadImage(File.ReadAllBytes(file))) { Debug.LogError("Resources: cannot decode " + file); return null; }
                    tex.name = name;
                    return sprite ? Named(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)), name) : tex;
                case ".mp3": case ".wav":
                    return Gives(type, typeof(AudioClip)) ? AudioClip.FromFile(file) : null;
                case ".txt": case ".json": case ".xml": case ".bytes": case ".csv": case ".html": case ".htm": case ".yaml":
                    return Gives(type, typeof(TextAsset)) ? new TextAsset { name = name, _bytes = File.ReadAllBytes(file) } : null;
            }
            return null;
        }

        static Object Named(Object o, string name) { o.name = name; return o; }

        static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) { using (Engine.Building()) return new GameObject(name); }
            if (type == typeof(Material)) return new Material { name = name };
            if (type != typeof(Sprite) && !Gives(type, typeof(Texture2D))) return type == typeof(AudioClip) ? AudioClip.Create(name, 2 * 44100, 1, 44100, false) : null;
            var tex = new Texture2D(100, 100) { name = name };
            return type == typeof(Sprite) ? Named(Sprite.Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)), name) : tex;
        }

        /// <summary>Scene objects (inactive and DontDestroyOnLoad ones too) with their components, and the assets loaded or registered, of the type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var assets = s_loaded.Values.SelectMany(l => l).Concat(s_registered.Values).Where(o => o).ToList();
            var gos = Engine.SceneObjects.Concat(assets.OfType<GameObject>().SelectMany(g => g.Walk(true)));
            return gos.SelectMany(g => g._components.Where(c => !c._destroyed).Cast<Object>().Prepend(g)).Concat(assets)
                .Where(type.IsInstanceOfType).Distinct().ToArray();
        }

        /// <summary>
        /// This completes at once and keeps every asset cached in s_loaded. Unity unloads the
        /// assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation { _done = true }; }
    }
}
