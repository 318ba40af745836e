// Stand-in for DOTween (DG.Tweening): a small tween runner written from what the game calls.
// Tweens play when made, advance linearly in DOTween.Step (called by the frame loop), and a tween
// whose target object is destroyed is killed silently.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal bool alive = true;
        internal UnityEngine.Object target;

        internal Tween()
        {
            DOTween.running.Add(this);
        }

        public bool IsPlaying()
        {
            return alive;
        }

        public void Kill(bool complete = false)
        {
            if (!alive) return;
            alive = false;
            if (complete && !TargetGone())
            {
                Finish();
                DOTween.Safe(onComplete);
            }
        }

        internal bool TargetGone()
        {
            return (object)target != null && target == null;
        }

        // Moves a live tween on by dt; it is over once finished, killed or its target gone.
        internal void Update(float dt)
        {
            if (TargetGone())
            {
                alive = false;
            }
            else if (Advance(dt * timeScale) && alive)
            {
                alive = false;
                DOTween.Safe(onComplete);
            }
        }

        internal abstract bool Advance(float dt);
        internal abstract void Finish();
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        bool begun;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override bool Advance(float dt)
        {
            elapsed += dt;
            // Progress is linear in this stub, with no easing; DOTween's default ease is OutQuad.
            float p = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            Set(p);
            return p >= 1f;
        }

        internal override void Finish()
        {
            Set(1f);
        }

        void Set(float p)
        {
            if (!begun)
            {
                begun = true;
                if (begin != null) DOTween.Safe(() => begin());
            }
            DOTween.Safe(() => apply(p));
        }
    }

    public sealed class Sequence : Tween
    {
        class Item
        {
            public float at;
            public TweenCallback call;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float duration;

        internal Sequence()
        {
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, call = callback });
            return this;
        }

        internal override bool Advance(float dt)
        {
            elapsed += dt;
            bool done = elapsed >= duration;
            for (int k = 0; k < items.Count && alive; k++)
            {
                Item it = items[k];
                if (it.done) continue;
                if (it.at > elapsed)
                {
                    done = false;
                    continue;
                }
                it.done = true;
                DOTween.Safe(it.call);
            }
            return done;
        }

        internal override void Finish()
        {
            foreach (Item it in items.ToArray())
            {
                if (it.done) continue;
                it.done = true;
                DOTween.Safe(it.call);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static void KillAll()
        {
            foreach (Tween t in running.ToArray()) t.Kill();
            running.Clear();
        }

        // Host hook: the frame loop calls this once a frame.
        public static void Step(float deltaTime)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.alive) t.Update(deltaTime);
            }
            running.RemoveAll(t => !t.alive);
        }

        internal static void Safe(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(null, duration, null, p => onVirtualUpdate(from + (to - from) * p));
        }
    }

    // Settings shared by every kind of tween; each returns the tween for chaining.
    public static class TweenSettings
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Ignored here, so tweens always run on the scaled frame time; in DOTween, true makes the
        /// tween independent of Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// Does nothing here, as tweens already run from creation; in DOTween, Play also resumes a
        /// paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }

    // Transform tweens (world position, local position, local scale, shake of the local position).
    public static class TransformTweens
    {
        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)) : v;
        }

        static Tweener To(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, bool snapping)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = get(), p => set(Snap(Vector3.Lerp(from, end(from), p), snapping)));
        }

        static Tweener Local(Transform t, float duration, Func<Vector3, Vector3> end, bool snapping)
        {
            return To(t, duration, () => t.localPosition, v => t.localPosition = v, end, snapping);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping)
        {
            return To(t, duration, () => t.position, v => t.position = v, v => endValue, snapping);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Local(t, duration, v => endValue, false);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping)
        {
            return Local(t, duration, v => new Vector3(endValue, v.y, v.z), snapping);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Local(t, duration, v => new Vector3(v.x, endValue, v.z), false);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, v => endValue, false);
        }

        // Shakes around the start position with a fading swing, vibrato swings a second, and ends on it.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato)
        {
            // Deterministic sine and cosine swings here; DOTween's shake picks random directions,
            // with a randomness of 90 by default.
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localPosition, p =>
            {
                float amp = strength * (1f - p);
                float angle = 2f * Mathf.PI * vibrato * duration * p;
                t.localPosition = p >= 1f ? from : from + new Vector3(Mathf.Sin(angle) * amp, Mathf.Cos(angle * 1.3f) * amp, 0f);
            });
        }
    }
}
