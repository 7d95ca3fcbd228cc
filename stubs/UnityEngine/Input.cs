// Stand-in for Unity's Input, Debug, 2D colliders and SceneManager. Keys come from the example's
// typed commands (pressed in one frame, released in the next); Debug prints through Engine.Output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>(), s_held = new HashSet<KeyCode>();
        static readonly Queue<KeyCode> s_press = new Queue<KeyCode>(), s_release = new Queue<KeyCode>();
        /// <summary>The example's key command: down in the next frame, up in the one after.</summary>
        public static void PressKey(KeyCode k) { lock (s_press) s_press.Enqueue(k); }
        internal static void BeginFrame()
        {
            lock (s_press)
            {
                while (s_release.Count > 0) { var k = s_release.Dequeue(); s_held.Remove(k); s_up.Add(k); }
                while (s_press.Count > 0) { var k = s_press.Dequeue(); s_down.Add(k); s_held.Add(k); s_release.Enqueue(k); }
            }
        }
        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }
        public static bool GetKeyDown(KeyCode k) => s_down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => s_up.Contains(k);
        public static bool GetKey(KeyCode k) => s_held.Contains(k);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output("[log] " + message);
        public static void LogWarning(object message) => Engine.Output("[warning] " + message);
        public static void LogError(object message) => Engine.Output("[error] " + message);
        public static void LogException(Exception e) => Engine.Output("[exception] " + e);
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal struct Shape { public bool circle; public Vector2 c; public float r; public Vector2 half; }
        internal abstract Shape WorldShape();
        internal static bool Overlap(Shape a, Shape b)
        {
            if (a.circle && b.circle) return (a.c - b.c).magnitude < a.r + b.r;
            if (!a.circle && !b.circle) return Math.Abs(a.c.x - b.c.x) < a.half.x + b.half.x && Math.Abs(a.c.y - b.c.y) < a.half.y + b.half.y;
            var circ = a.circle ? a : b; var box = a.circle ? b : a;
            float dx = Math.Max(Math.Abs(circ.c.x - box.c.x) - box.half.x, 0), dy = Math.Max(Math.Abs(circ.c.y - box.c.y) - box.half.y, 0);
            return dx * dx + dy * dy < circ.r * circ.r;
        }
        protected Vector2 Center => transform.TransformPoint(offset);
        protected Vector3 Scale { get { var s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), 1); } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Shape WorldShape() => new Shape { circle = true, c = Center, r = radius * Math.Max(Scale.x, Scale.y) };
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Shape WorldShape() => new Shape { c = Center, half = new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2) };
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _done;
        public bool isDone => _done;
        /// <summary>
        /// Progress jumps straight from 0 to 1 when the load finishes, whereas Unity reports
        /// intermediate values while a scene loads.
        /// </summary>
        public float progress => _done ? 1f : 0f;
        internal override bool KeepWaiting => !_done;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        public static void LoadScene(string name) => Engine.RequestScene(name, null);
        /// <summary>
        /// Unity loads the scene at that build index, but this stub turns the number into a scene
        /// name, so index 2 requests a scene named "2".
        /// </summary>
        public static void LoadScene(int index) => LoadScene(index.ToString());
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(name, op);
            return op;
        }
    }
}
