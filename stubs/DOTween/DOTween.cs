// Stand-in for DOTween's core (DG.Tweening): tweens run on the engine's frame loop (EngineLoop.OnFrame), advance by
// Time.deltaTime * DOTween.timeScale, interpolate linearly whatever the ease, set the end value when their duration
// is up and then call onComplete. A paused tween stays until played again; a tween whose target was destroyed is
// dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object target;
        internal float duration;
        internal int loops = 1;          // -1: forever
        internal bool autoKill = true;
        internal bool playing = true;
        internal bool killed;
        internal bool complete;
        internal Action onStart;         // reads the start value on the first update, as DOTween does
        internal Action<float> apply;    // sets the value at a fraction of the way (0..1)

        float elapsed;
        int loopsDone;
        bool started;

        internal void Restart()
        {
            elapsed = 0;
            loopsDone = 0;
            started = false;
            complete = false;
            playing = true;
        }

        internal void Step(float dt)
        {
            if (!started)
            {
                started = true;
                onStart?.Invoke();
            }
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || loopsDone + 1 < loops))
            {
                elapsed -= duration;
                loopsDone++;
            }
            if (duration > 0 && elapsed < duration)
            {
                apply?.Invoke(elapsed / duration);
                return;
            }
            apply?.Invoke(1f);
            playing = false;
            complete = true;
            if (autoKill) killed = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween { }

    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        /// <summary>Pauses every playing tween; returns how many were paused.</summary>
        public static int PauseAll()
        {
            int n = 0;
            foreach (Tween t in tweens)
                if (t.playing && !t.killed) { t.playing = false; n++; }
            return n;
        }

        internal static int Pause(object target)
        {
            int n = 0;
            foreach (Tween t in tweens)
                if (t.playing && !t.killed && Equals(t.target, target)) { t.playing = false; n++; }
            return n;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnFrame += Update;
            }
            if (!tweens.Contains(tween)) tweens.Add(tween);
            return tween;
        }

        /// <summary>A tween from the getter's value (read on the first update) to end, written through the setter.</summary>
        internal static T To<T, V>(T tween, object target, Func<V> get, Action<V> set, V end, float duration, Func<V, V, float, V> lerp)
            where T : Tween
        {
            V from = default(V);
            tween.target = target;
            tween.duration = duration;
            tween.onStart = () => from = get();
            tween.apply = f => set(f >= 1f ? end : lerp(from, end, f));
            return Add(tween);
        }

        static void Update()
        {
            float dt = Time.deltaTime * timeScale;
            if (!(dt >= 0)) dt = 0; // 0 * infinity when the game sets timeScale = 1 / Time.timeScale while paused
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; continue; }
                // As in DOTween, an exception in a tween or its callback is logged and the other tweens go on.
                try { if (t.playing) t.Step(dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && !t.complete)
            {
                t.playing = true;
                DOTween.Add(t);
            }
            return t;
        }

        public static bool IsActive(this Tween t) => t != null && !t.killed;

        public static void Kill(this Tween t)
        {
            if (t != null) t.killed = true;
        }
    }
}
