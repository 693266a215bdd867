// Stand-in for DOTween's Tween, Tweener and Sequence classes and its TweenCallback delegate.
// Written from the game's calls only; time comes from the engine stand-in's frames (see DOTween.cs).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Carries an exception thrown by an OnComplete callback past the catch that silences a broken
    // getter/setter, so game logic errors still reach the caller.
    internal sealed class CompleteCallbackException : Exception
    {
        public readonly ExceptionDispatchInfo Info;

        public CompleteCallbackException(Exception inner) : base(inner.Message, inner)
        {
            Info = ExceptionDispatchInfo.Capture(inner);
        }
    }

    public abstract class Tween
    {
        // Frame times are summed in floats; a tween within this of its end counts as at its end.
        internal const float Epsilon = 1e-4f;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;                 // -1 = forever
        internal Ease ease = EaseCurve.Default;
        internal TweenCallback onComplete;
        internal Sequence parent;               // set when a sequence drives this tween

        internal bool killed;                   // killed, broken, or its target was destroyed
        internal bool finished;                 // reached its end (a looping parent may revive it)
        internal bool started;                  // start values have been read
        internal float consumed;                // time fed to it this run, delay included
        float delayElapsed;
        float loopTime;
        int loopsDone;

        internal Tween(float duration, object target)
        {
            this.duration = Math.Max(0f, duration);
            this.target = target;
            DOTween.Register(this);
        }

        internal bool Active
        {
            get { return !killed && !finished; }
        }

        // Stops the tween; with complete true its end values are applied and OnComplete is called first.
        public void Kill(bool complete = false)
        {
            if (!Active)
            {
                killed = true;
                return;
            }
            if (complete && !TargetDestroyed())
            {
                try
                {
                    ForceEnd();
                }
                catch (CompleteCallbackException e)
                {
                    killed = true;
                    e.Info.Throw();
                }
            }
            killed = true;
        }

        // Reads the start values (called once, when the tween starts after its delay).
        internal abstract void Startup();

        // Puts the animated values where they are at this time of the current loop; end is true
        // when the loop is over (time == duration).
        internal abstract void ApplyAt(float time, bool end);

        // Called when a loop starts again.
        internal virtual void Restart()
        {
        }

        internal bool TargetDestroyed()
        {
            var o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        // Time this tween takes inside a sequence.
        internal float Span
        {
            get { return delay + duration * (loops > 1 ? loops : 1); }
        }

        // Moves the tween on by dt seconds; false once it is over (finished, killed or broken).
        internal bool Advance(float dt)
        {
            if (!Active) return false;
            if (TargetDestroyed())
            {
                killed = true;
                return false;
            }
            consumed += dt;
            bool done = false;
            try
            {
                if (delayElapsed < delay)
                {
                    delayElapsed += dt;
                    if (delayElapsed < delay) return true;
                    dt = delayElapsed - delay;
                    delayElapsed = delay;
                }
                if (!started)
                {
                    started = true;
                    Startup();
                }
                loopTime += dt;
                while (!killed)
                {
                    if (loopTime < duration - Epsilon)
                    {
                        ApplyAt(loopTime, false);
                        break;
                    }
                    ApplyAt(duration, true);
                    loopsDone++;
                    if (loops >= 0 && loopsDone >= Math.Max(loops, 1))
                    {
                        done = true;
                        break;
                    }
                    loopTime = Math.Max(0f, loopTime - duration);
                    Restart();
                    // An empty endless loop runs once a frame instead of spinning.
                    if (duration <= Epsilon) break;
                }
            }
            catch (CompleteCallbackException)
            {
                throw;
            }
            catch (Exception)
            {
                killed = true;
                return false;
            }
            if (killed) return false;
            if (done)
            {
                finished = true;
                FireComplete();
                return false;
            }
            return true;
        }

        // Jumps to the end of the current loop and completes.
        internal void ForceEnd()
        {
            if (!Active) return;
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                ApplyAt(duration, true);
            }
            catch (CompleteCallbackException)
            {
                throw;
            }
            catch (Exception)
            {
                killed = true;
                return;
            }
            if (killed) return;
            finished = true;
            FireComplete();
        }

        // Makes a tween driven by a looping sequence ready to play again from its recorded start values.
        internal void ResetRun()
        {
            finished = false;
            consumed = 0f;
            delayElapsed = 0f;
            loopTime = 0f;
            loopsDone = 0;
            Restart();
        }

        void FireComplete()
        {
            var callback = onComplete;
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (CompleteCallbackException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CompleteCallbackException(e);
            }
        }
    }

    // A tween of one value: startup reads the start value(s), apply sets the value for an eased
    // progress (exactly 1 at the end), restart (optional) runs when a loop starts again.
    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;
        readonly Action restart;

        internal Tweener(float duration, object target, Action startup, Action<float> apply, Action restart = null)
            : base(duration, target)
        {
            this.startup = startup;
            this.apply = apply;
            this.restart = restart;
        }

        internal override void Startup()
        {
            if (startup != null) startup();
        }

        internal override void ApplyAt(float time, bool end)
        {
            float progress = end || duration <= 0f ? 1f : Math.Min(time / duration, 1f);
            apply(progress >= 1f ? 1f : EaseCurve.Evaluate(ease, progress));
        }

        internal override void Restart()
        {
            if (restart != null) restart();
        }
    }

    // A timeline of tweens and callbacks; the tweens put in it are driven by it alone.
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float Position;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence() : base(0f, null)
        {
        }

        // Places the tween after everything added so far.
        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null) return this;
            DOTween.Adopt(t, this);
            atPosition = Math.Max(0f, atPosition);
            items.Add(new Item { Position = atPosition, Tween = t });
            duration = Math.Max(duration, atPosition + t.Span);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null) items.Add(new Item { Position = duration, Callback = callback });
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyAt(float time, bool end)
        {
            // Items run in the order they were added, so a callback placed between two tweens runs
            // after the first has ended and before the second reads its start values.
            foreach (var item in items.ToArray())
            {
                if (killed) return;
                if (item.Done) continue;
                if (!end && time < item.Position - Epsilon) continue;
                if (item.Callback != null)
                {
                    item.Done = true;
                    item.Callback();
                    continue;
                }
                var child = item.Tween;
                if (!child.Active)
                {
                    item.Done = true;
                    continue;
                }
                if (child.TargetDestroyed())
                {
                    killed = true;
                    return;
                }
                bool alive = child.Advance(Math.Max(0f, time - item.Position - child.consumed));
                if (alive && end) child.ForceEnd();
                if (!child.Active) item.Done = true;
            }
        }

        internal override void Restart()
        {
            foreach (var item in items)
            {
                item.Done = false;
                if (item.Tween != null && !item.Tween.killed) item.Tween.ResetRun();
            }
        }
    }
}
