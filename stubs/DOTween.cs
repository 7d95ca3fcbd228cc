// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases, shortcut extensions and DOTweenAnimation, run by the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Only these five eases exist here, while DOTween defines many more; any other ease name is
    /// missing.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBounce, InOutBounce, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool playing = true, killed, started, completed, autoKill = true;
        internal Sequence parent;

        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0) Goto(delay + duration * loops);
            killed = true;
        }

        internal bool TargetGone => target is Object o && !o;
        internal float End => delay + duration * Math.Max(loops, 1);

        // Moves to time t of this tween (its delay included); values are captured when the delay ends.
        internal void Goto(float t)
        {
            if (killed || completed) return;
            if (TargetGone) { killed = true; return; }
            elapsed = t;
            if (t < delay) return;
            if (!started) { started = true; Startup(); }
            float p = t - delay;
            bool done = loops >= 0 && p >= duration * loops;
            int loop = done ? Math.Max(loops - 1, 0) : duration > 0 ? (int)(p / duration) : 0;
            float f = done || duration <= 0 ? 1f : (p - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            Apply(Eases.Evaluate(ease, f));
            if (done) { completed = true; onComplete?.Invoke(); }
        }
        internal virtual void Startup() { }
        internal abstract void Apply(float f);
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> _setup;
        Action<float> _apply;
        internal Tweener(object target, float duration, Func<Action<float>> setup) { this.target = target; this.duration = duration; _setup = setup; }
        internal override void Startup() => _apply = _setup();
        internal override void Apply(float f) => _apply(f);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> _items = new List<(float, Tween)>();
        float _last;
        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            _items.Add((atPosition, t));
            _items.Sort((a, b) => a.at.CompareTo(b.at));
            duration = Math.Max(duration, atPosition + t.End);
            return this;
        }
        internal override void Apply(float f)
        {
            float time = f * duration;
            if (time < _last) foreach (var i in _items) i.t.completed = false;
            _last = time;
            foreach (var i in _items) if (time >= i.at) i.t.Goto(time - i.at);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> s_tweens = new List<Tween>();
        static GameObject s_runner;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (s_runner == null)
            {
                s_runner = new GameObject("[DOTween]");
                s_runner.AddComponent<DOTweenComponent>();
                Object.DontDestroyOnLoad(s_runner);
            }
            s_tweens.Add(t);
            return t;
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> setup) => Add(new Tweener(target, duration, setup));

        // Root tweens on a target (DOKill, DOPause, DOPlay).
        internal static int Each(object target, Action<Tween> a)
        {
            var list = s_tweens.Where(t => t.parent == null && !t.killed && ReferenceEquals(t.target, target)).ToArray();
            foreach (var t in list) a(t);
            return list.Length;
        }

        internal static void Tick(float dt)
        {
            // Every tween here runs from Update on Time.deltaTime. There is no SetUpdate, so
            // DOTween's late, fixed and timescale-independent update choices are not available.
            foreach (var t in s_tweens.ToArray())
            {
                if (t.parent != null || t.killed || t.completed) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                if (!t.playing) continue;
                try { t.Goto(t.elapsed + dt); }
                catch (Exception e) { Debug.LogException(e); t.killed = true; }
            }
            s_tweens.RemoveAll(t => t.killed || t.parent != null || (t.completed && t.autoKill));
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    static class Eases
    {
        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) * 0.5f : OutBounce(2 * t - 1) * 0.5f + 0.5f;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    const float p = 0.3f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * (2 * Math.PI) / p) + 1);
                default: return -t * (t - 2);
            }
        }
        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) => Vector3.LerpUnclamped(a, b, f);
        static Color Lerp(Color a, Color b, float f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
        static float DeltaAngle(float a, float b) { float d = (b - a) % 360; if (d > 180) d -= 360; else if (d < -180) d += 360; return d; }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, duration, () => { var s = t.localScale; return f => t.localScale = Lerp(s, endValue, f); });
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(t, duration, () =>
            {
                var s = t.localPosition;
                return f => { var v = Lerp(s, endValue, f); t.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; };
            });
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            DOTween.To(t, duration, () => { float s = t.localPosition.y; return f => { var p = t.localPosition; p.y = s + (endValue - s) * f; t.localPosition = p; }; });
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            DOTween.To(t, duration, () =>
            {
                var s = t.localEulerAngles;
                var d = new Vector3(DeltaAngle(s.x, endValue.x), DeltaAngle(s.y, endValue.y), DeltaAngle(s.z, endValue.z));
                return f => t.localEulerAngles = s + d * f;
            });
        // Oscillates around the start scale vibrato times, fading out; the back swings are scaled by elasticity.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.To(t, duration, () =>
            {
                var s = t.localScale;
                return f =>
                {
                    float w = (float)Math.Sin(Math.PI * Math.Max(vibrato, 1) * f);
                    if (w < 0) w *= Mathf.Clamp01(elasticity);
                    t.localScale = f >= 1 ? s : s + punch * (w * (1 - f));
                };
            }).SetEase(Ease.OutQuad);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Each(target, tw => tw.Kill(complete));
        public static int DOPause(this Component target) => DOTween.Each(target, tw => tw.Pause());
        public static int DOPlay(this Component target) => DOTween.Each(target, tw => tw.Play());

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            DOTween.To(g, duration, () => { var s = g.color; return f => g.color = Lerp(s, endValue, f); });
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            DOTween.To(g, duration, () => { var s = g.color; var e = s; e.a = endValue; return f => g.color = Lerp(s, e, f); });
    }

    public enum DOTweenAnimationType { None, LocalMove, LocalRotate, Scale, PunchScale, Color, Fade }

    // The inspector-configured tween component: it builds its tween from these fields on Start (or on the first DOPlay).
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool autoPlay = true, autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        [NonSerialized] Tween tween;

        void Start() { if (tween == null) CreateTween(); }
        void OnDestroy() => tween?.Kill();

        public void DOPlay() { if (tween == null) CreateTween(); tween?.Play(); }
        public void DOPause() => tween?.Pause();

        void CreateTween()
        {
            var g = GetComponent<Graphic>();
            switch (animationType)
            {
                case DOTweenAnimationType.LocalMove: tween = transform.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: tween = transform.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = transform.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.PunchScale: tween = transform.DOPunchScale(endValueV3, duration); break;
                case DOTweenAnimationType.Color: if (g != null) tween = g.DOColor(endValueColor, duration); break;
                case DOTweenAnimationType.Fade: if (g != null) tween = g.DOFade(endValueFloat, duration); break;
            }
            if (tween == null) return;
            tween.SetEase(easeType).SetDelay(delay).SetLoops(loops, loopType);
            tween.autoKill = autoKill;
            if (!autoPlay) tween.Pause();
        }
    }
}
