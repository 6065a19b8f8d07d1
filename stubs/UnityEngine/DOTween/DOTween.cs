// Stand-in for DOTween (DG.Tweening): tweens, sequences, the shortcuts and settings the game calls,
// driven once per frame by the engine loop with scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InBack, OutBack, InOutQuint, OutBounce }

    public enum RotateMode { Fast, LocalAxisAdd }

    /// <summary>A tween or sequence. Plays automatically from the next tick; killed when it ends.</summary>
    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration, m_Delay, m_DelayLeft, m_Position, m_Overshoot = 1.70158f;
        internal Ease m_Ease = Ease.Unset;
        internal int m_Loops = 1, m_LoopsDone;
        internal TweenCallback m_OnComplete, m_OnUpdate;
        internal Sequence m_Parent;
        internal bool m_Active = true, m_Started;

        internal Tween() { DOTween.s_Tweens.Add(this); }

        /// <summary>Sets the values at a position (0..duration) of one loop; false if a target is destroyed.</summary>
        internal abstract bool Apply(float position, bool callbacks);

        /// <summary>Puts started values back to their start (a sequence restarting a loop).</summary>
        internal abstract bool Rewind();

        internal bool TargetDestroyed => m_Target is UnityEngine.Object o && o == null;

        /// <summary>Tweens play on their own; kept for the call sites.</summary>
        public void Play() { }

        /// <summary>Jumps to the end, fires OnComplete once and kills the tween. An infinitely looping
        /// tween goes to the end of a loop and stops, without OnComplete.</summary>
        public void Complete()
        {
            // Real DOTween's Complete has no effect on a tween with infinite loops. This stub
            // instead kills such a tween at the end of a loop.
            if (!m_Active || m_Parent != null) return;
            Kill();
            if (!Apply(m_Duration, true)) return;
            DOTween.Fire(m_OnUpdate);
            if (m_Loops >= 0) DOTween.Fire(m_OnComplete);
        }

        internal void Kill()
        {
            m_Active = false;
            DOTween.s_Tweens.Remove(this);
        }

        /// <summary>One tick of a top-level tween.</summary>
        internal void Update(float dt)
        {
            if (!m_Active || m_Parent != null) return;
            if (TargetDestroyed) { Kill(); return; }
            if (dt <= 0 && m_Duration > 0) return;
            if (m_DelayLeft > 0)
            {
                m_DelayLeft -= dt;
                if (m_DelayLeft > 0) return;
                dt = -m_DelayLeft;
                m_DelayLeft = 0;
            }
            bool end = m_Duration <= 0;
            if (!end)
            {
                m_Position += dt;
                if (m_Loops < 0 && m_Position > 2 * m_Duration) m_Position = m_Duration + m_Position % m_Duration;
                while (m_Position >= m_Duration && (m_Loops < 0 || m_LoopsDone + 1 < m_Loops))
                {
                    if (!Apply(m_Duration, true)) { Kill(); return; }
                    if (!m_Active) return;
                    m_Position -= m_Duration;
                    m_LoopsDone++;
                }
                end = m_Position >= m_Duration;
            }
            if (!Apply(end ? m_Duration : m_Position, true)) { Kill(); return; }
            if (!m_Active) return;
            DOTween.Fire(m_OnUpdate);
            if (!end || !m_Active) return;
            Kill();
            DOTween.Fire(m_OnComplete);
        }
    }

    /// <summary>A tween of one value: the start is read when it starts, then eased toward the end.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_Begin;
        Action<float> m_Set;

        /// <summary>begin reads the start value and returns the setter for an eased fraction (1 = end).</summary>
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            m_Target = target;
            m_Duration = Math.Max(0, duration);
            m_Begin = begin;
        }

        internal override bool Apply(float position, bool callbacks)
        {
            if (TargetDestroyed) return false;
            if (!m_Started) { m_Started = true; m_Set = m_Begin(); }
            m_Set(m_Duration <= 0 || position >= m_Duration ? 1 : DOTween.Evaluate(m_Ease, position / m_Duration, m_Overshoot));
            return true;
        }

        internal override bool Rewind()
        {
            if (TargetDestroyed) return false;
            if (m_Started) m_Set(0);
            return true;
        }
    }

    /// <summary>A timeline of tweens; a tween added to it is driven only by it.</summary>
    public class Sequence : Tween
    {
        class Item { public Tween Tween; public float At; public bool Done; }

        readonly List<Item> m_Items = new List<Item>();
        float m_Last;

        internal Sequence() { m_Ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(m_Duration, t);

        public Sequence AppendInterval(float interval)
        {
            m_Duration += Math.Max(0, interval);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !t.m_Active || t.m_Parent != null || t == this) return this;
            DOTween.s_Tweens.Remove(t);
            t.m_Parent = this;
            float at = atPosition + t.m_Delay;
            int i = m_Items.Count;
            while (i > 0 && m_Items[i - 1].At > at) i--;
            m_Items.Insert(i, new Item { Tween = t, At = at });
            m_Duration = Math.Max(m_Duration, at + t.m_Duration * Math.Max(1, t.m_Loops));
            return this;
        }

        internal override bool Apply(float position, bool callbacks)
        {
            if (m_Duration > 0 && position < m_Duration) position = m_Duration * DOTween.Evaluate(m_Ease, position / m_Duration, m_Overshoot);
            if (position < m_Last && !Rewind()) return false;
            m_Last = position;
            foreach (var item in m_Items.ToArray())
            {
                if (item.Done || position < item.At) continue;
                var t = item.Tween;
                float local = position - item.At, full = t.m_Duration * Math.Max(1, t.m_Loops);
                bool end = local >= full;
                if (!t.Apply(end ? t.m_Duration : local % t.m_Duration, callbacks)) return false;
                if (callbacks) DOTween.Fire(t.m_OnUpdate);
                if (!end) continue;
                item.Done = true;
                if (callbacks) DOTween.Fire(t.m_OnComplete);
            }
            return true;
        }

        internal override bool Rewind()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (!m_Items[i].Tween.Rewind()) return false;
                m_Items[i].Done = false;
            }
            m_Last = 0;
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>True while a live top-level tween has this target (all live tweens are playing).</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            if (targetOrId == null) return false;
            foreach (var t in s_Tweens) if (t.m_Active && ReferenceEquals(t.m_Target, targetOrId)) return true;
            return false;
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.m_Active || !ReferenceEquals(t.m_Target, target)) continue;
                n++;
                if (complete) t.Complete(); else t.Kill();
            }
            return n;
        }

        /// <summary>
        /// unscaledDeltaTime is ignored, so every tween follows Time.timeScale. DOTween itself can
        /// run a tween on unscaled time through SetUpdate, which this stub does not offer.
        /// </summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in s_Tweens.ToArray()) t.Update(deltaTime);
        }

        internal static void KillAllInternal()
        {
            foreach (var t in s_Tweens) t.m_Active = false;
            s_Tweens.Clear();
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>The standard ease curves over t in 0..1; s is the Back overshoot.</summary>
        internal static float Evaluate(Ease ease, float t, float s)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutQuint:
                    if (t < 0.5f) return 16 * t * t * t * t * t;
                    t -= 1;
                    return 1 + 16 * t * t * t * t * t;
                case Ease.OutBounce:
                    const float k = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return k * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
                    t -= 2.625f / d;
                    return k * t * t + 0.984375f;
                default: return t * (2 - t); // OutQuad, the default
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.m_Ease = ease; t.m_Overshoot = overshoot; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = t.m_DelayLeft = Math.Max(0, delay); return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops < 0 ? -1 : Math.Max(1, loops); return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_OnUpdate = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) => f == 1 ? b : a + (b - a) * f;
        static float Lerp(float a, float b, float f) => f == 1 ? b : a + (b - a) * f;

        /// <summary>Offset multiplier of a punch: decaying half-waves (the backward ones scaled by
        /// elasticity), exactly 0 at the end.</summary>
        static float Punch(float f, int vibrato, float duration, float elasticity)
        {
            if (f >= 1) return 0;
            int halfWaves = Math.Max(2, (int)Math.Round(vibrato * duration));
            float wave = (float)Math.Sin(f * halfWaves * Math.PI);
            return (wave < 0 ? wave * Mathf.Clamp01(elasticity) : wave) * (1 - f);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale, end = new Vector3(endValue, endValue, endValue);
                return f => target.localScale = Lerp(start, end, f);
            });

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 start = target.position;
                return f => target.position = Lerp(start, endValue, f);
            });

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(target, duration, () =>
            {
                Quaternion q = target.rotation;
                Vector3 start = q.eulerAngles, change = endValue - start;
                if (mode == RotateMode.Fast)
                    change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
                return f =>
                {
                    if (mode == RotateMode.LocalAxisAdd) target.rotation = q * Quaternion.Euler(endValue * f);
                    else target.rotation = Quaternion.Euler(f == 1 ? endValue : start + change * f);
                };
            });

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return f => target.localScale = start + punch * Punch(f, vibrato, duration, elasticity);
            });

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(target, duration, () =>
            {
                Quaternion start = target.localRotation;
                return f => target.localRotation = f >= 1 ? start : start * Quaternion.Euler(punch * Punch(f, vibrato, duration, elasticity));
            });

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 start = target.anchoredPosition;
                return f => target.anchoredPosition = Lerp(start, endValue, f);
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return f => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Lerp(start, endValue, f));
            });

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return f => target.anchoredPosition = start + punch * Punch(f, vibrato, duration, elasticity);
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return f => target.alpha = Lerp(start, endValue, f);
            });

        /// <summary>Kills (or completes) the top-level tweens whose target is exactly this component.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOComplete(this Component target) => DOTween.Kill(target, true);
    }
}
