// Stand-in for DOTween's static DOTween class (To, Sequence, Kill) and its settings extension
// methods; also the driver that steps every free-running tween on the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens and sequences not driven by a sequence, in creation order.
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(duration, null, () => start = getter(), e => setter(Lerp.Float(start, endValue, e)));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            var start = default(Color);
            return new Tweener(duration, null, () => start = getter(), e => setter(Lerp.Color(start, endValue, e)));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            var start = default(Vector2);
            return new Tweener(duration, null, () => start = getter(), e => setter(Lerp.Vector2(start, endValue, e)));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills every free-running tween or sequence whose target is that object (tweens inside a
        // sequence go with their sequence); with complete true each is completed first. Returns how
        // many were killed.
        public static int Kill(object target, bool complete = false)
        {
            if (target == null) return 0;
            int count = 0;
            ExceptionDispatchInfo failure = null;
            foreach (var t in running.ToArray())
            {
                if (!t.Active || t.parent != null || !ReferenceEquals(t.target, target)) continue;
                count++;
                try
                {
                    t.Kill(complete);
                }
                catch (Exception e)
                {
                    if (failure == null) failure = ExceptionDispatchInfo.Capture(e);
                }
            }
            running.RemoveAll(t => !t.Active || t.parent != null);
            if (failure != null) failure.Throw();
            return count;
        }

        internal static void Register(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.FrameUpdated += OnFrame;
            }
            running.Add(t);
        }

        internal static void Adopt(Tween t, Sequence parent)
        {
            t.parent = parent;
            running.Remove(t);
        }

        // Steps every live tween by the frame's delta time. A tween created during this frame's
        // stepping (in an OnComplete) first moves on the next frame. An OnComplete exception is
        // rethrown once every tween has been stepped.
        static void OnFrame(float dt)
        {
            ExceptionDispatchInfo failure = null;
            foreach (var t in running.ToArray())
            {
                if (t.parent != null || !t.Active) continue;
                try
                {
                    t.Advance(dt);
                }
                catch (CompleteCallbackException e)
                {
                    if (failure == null) failure = e.Info;
                }
            }
            running.RemoveAll(t => !t.Active || t.parent != null);
            if (failure != null) failure.Throw();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Math.Max(0f, delay);
            return t;
        }

        // Number of times it plays (-1 = forever); each loop restarts from the start values.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        // Called once the end values have been applied.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    // Unclamped interpolation that lands exactly on the end value at 1 (eases like OutBack overshoot).
    internal static class Lerp
    {
        public static float Float(float a, float b, float t)
        {
            return t == 1f ? b : a + (b - a) * t;
        }

        public static Vector2 Vector2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t));
        }

        public static Vector3 Vector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
        }

        public static Color Color(Color a, Color b, float t)
        {
            var c = a;
            c.r = Float(a.r, b.r, t);
            c.g = Float(a.g, b.g, t);
            c.b = Float(a.b, b.b, t);
            c.a = Float(a.a, b.a, t);
            return c;
        }
    }
}
