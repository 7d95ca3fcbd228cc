// Stand-in for Unity's assets and their players: Texture2D (decoded and encoded through Stb), Sprite, Material, GL, MeshRenderer,
// ParticleSystem (plays for its duration), AudioClip (length read from the MP3/WAV file) and AudioSource (silent, time runs with the frames).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] _rgba; // RGBA32, top row first
        public Texture2D(int width, int height) => Set(width, height, null);
        internal void Set(int w, int h, byte[] rgba) { width = w; height = h; _rgba = rgba ?? new byte[w * h * 4]; }
    }

    public static class ImageConversion
    {
        // Like Unity: false on data that is no image, and the texture becomes 8x8.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                tex.Set(img.Width, img.Height, img.Data);
                return true;
            }
            catch (Exception) { tex.Set(8, 8, null); return false; }
        }
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(tex._rgba, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; } // in pixels, as in Unity
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Material : Object
    {
        Dictionary<string, object> _props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Material source) { name = source.name; _props = new Dictionary<string, object>(source._props); }
        public void SetFloat(string prop, float v) => _props[prop] = v;
        public float GetFloat(string prop) => _props.TryGetValue(prop, out var v) && v is float f ? f : 0f;
        public bool SetPass(int pass) { GL.s_pass = this; return true; }
    }

    // Immediate-mode drawing rasterises nothing: it keeps the last primitive drawn (its vertices and the material passed).
    public static class GL
    {
        public const int QUADS = 7;
        internal static Material s_pass;
        static List<Vector3> s_open;
        public static int Depth { get; private set; }
        public static int Primitives { get; private set; }
        public static Vector3[] LastVertices { get; private set; }
        public static Material LastMaterial { get; private set; }
        public static void PushMatrix() => Depth++;
        public static void PopMatrix() => Depth--;
        public static void LoadOrtho() { }
        public static void Begin(int mode) => s_open = new List<Vector3>();
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) => s_open?.Add(new Vector3(x, y, z));
        public static void End() { LastVertices = s_open?.ToArray(); LastMaterial = s_pass; Primitives++; s_open = null; }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material _material;
        public Material sharedMaterial { get; set; }
        // Like Unity: the first read makes this renderer's own copy of the shared material.
        public Material material
        {
            get => _material ??= sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material { name = "Default-Material (Instance)" };
            set { _material = value; sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }

    // A MonoBehaviour here so the engine gives it OnEnable (play on awake) and Update (its clock).
    public class ParticleSystem : MonoBehaviour
    {
        float _duration = 1f, _elapsed;
        bool _loop, _playOnAwake = true, _playing, _paused;

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
            public bool playOnAwake { get => _ps._playOnAwake; set => _ps._playOnAwake = value; }
        }
        public MainModule main => new MainModule(this);
        public float duration => _duration;
        public bool isPlaying => _playing && !_paused;

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
            {
                if (!ps._playing) ps._elapsed = 0;
                ps._playing = true; ps._paused = false;
            }
        }
        public void Pause(bool withChildren = true) { foreach (var ps in Family(withChildren)) ps._paused = ps._playing; }
        public void Stop(bool withChildren = true) { foreach (var ps in Family(withChildren)) ps._playing = ps._paused = false; }
        public bool IsAlive(bool withChildren = true) { foreach (var ps in Family(withChildren)) if (ps._playing) return true; return false; }
        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        void OnEnable() { if (_playOnAwake) Play(false); }
        void OnDisable() => Stop(false);
        void Update()
        {
            if (!_playing || _paused) return;
            _elapsed += Time.deltaTime;
            if (_elapsed >= _duration) { if (_loop) _elapsed %= Math.Max(_duration, 1e-6f); else _playing = false; }
        }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public bool LoadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        public static AudioClip FromFile(string path) => FromBytes(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));

        // WAV (RIFF) through NAudio.Core, anything else as MP3 through the Mp3FileReader stand-in; null, with Unity's error, when neither reads.
        public static AudioClip FromBytes(string name, byte[] data)
        {
            try
            {
                using NAudio.Wave.WaveStream r = data.Length > 12 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" ? new NAudio.Wave.WaveFileReader(new MemoryStream(data)) : new NAudio.Wave.Mp3FileReader(new MemoryStream(data));
                int rate = r.WaveFormat.SampleRate, ch = r.WaveFormat.Channels; double secs = r.TotalTime.TotalSeconds;
                if (rate <= 0 || secs <= 0) throw new InvalidDataException("no audio frames");
                return Create(name, (int)Math.Round(secs * rate), ch, rate, false);
            }
            catch (Exception e)
            {
                Debug.LogError("Error: Cannot create FMOD::Sound instance for clip \"" + name + "\" (" + e.Message + ")");
                return null;
            }
        }
    }

    // Plays nothing; keeps Unity's clock. A MonoBehaviour here so the engine gives it OnEnable and Update.
    public class AudioSource : MonoBehaviour
    {
        AudioClip _clip;
        float _time;
        bool _playing, _paused, _atEnd;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;

        public AudioClip clip { get => _clip; set { if (!ReferenceEquals(_clip, value)) { Stop(); _clip = value; } } }
        public bool isPlaying => _playing && !_paused;
        public float time
        {
            get => _time;
            set { _time = _clip == null ? 0f : Mathf.Clamp(value, 0f, _clip.length); _atEnd = false; }
        }

        // Like Unity: Play restarts a playing source, resumes a paused one, and starts a stopped one at time.
        public void Play()
        {
            if (_clip == null) return;
            if (_playing && !_paused) _time = 0;
            _playing = true; _paused = _atEnd = false;
        }
        public void Pause() { if (_playing) _paused = true; }
        public void Stop() { _playing = _paused = _atEnd = false; _time = 0; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();

        // Time runs with the frames (times pitch). The frame that reaches the end shows time == length; in the next
        // frame the source stops and time goes back to 0, unless it loops.
        void Update()
        {
            float dt = Time.deltaTime * pitch;
            if (!_playing || _paused || _clip == null) return;
            if (_atEnd) { Stop(); return; }
            float len = _clip.length;
            _time += dt;
            if (_time < len) return;
            if (loop && len > 0) _time %= len;
            else { _time = len; _atEnd = true; }
        }
    }
}
