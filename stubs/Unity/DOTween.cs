// Stand-in for the DOTween plug-in: tweens interpolate frame by frame, advanced by a hidden behaviour's Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        InOutBack
    }

    public class Tween
    {
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal bool completed;
        private bool started;
        private float position;

        internal virtual float Length => delay + duration;

        internal void Step(float deltaTime)
        {
            position += deltaTime;
            Goto(position);
        }

        internal virtual void Goto(float time)
        {
            if (completed || time < delay)
            {
                return;
            }

            if (!started)
            {
                started = true;
                Startup();
            }

            float t = duration <= 0 ? 1 : Math.Min(1, (time - delay) / duration);
            Apply(Evaluate(t));
            if (t >= 1)
            {
                Complete();
            }
        }

        protected void Complete()
        {
            completed = true;
            onComplete?.Invoke();
        }

        protected virtual void Startup()
        {
        }

        protected virtual void Apply(float eased)
        {
        }

        private float Evaluate(float t)
        {
            if (ease == Ease.OutQuad)
            {
                return 1 - (1 - t) * (1 - t);
            }

            const float s = 1.70158f * 1.525f;
            t *= 2;
            if (t < 1)
            {
                return 0.5f * (t * t * ((s + 1) * t - s));
            }

            t -= 2;
            return 0.5f * (t * t * ((s + 1) * t + s) + 2);
        }
    }

    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal Tweener(float duration, Action startup, Action<float> apply)
        {
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        protected override void Startup() => startup?.Invoke();

        protected override void Apply(float eased) => apply(eased);
    }

    public class Sequence : Tween
    {
        private readonly List<(Tween tween, float offset)> items = new List<(Tween, float)>();
        private float length;

        internal override float Length => delay + length;

        public Sequence Append(Tween tween)
        {
            TweenRunner.running.Remove(tween);
            items.Add((tween, length));
            length += tween.Length;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }

        /// <summary>
        /// Items are driven on the raw timeline and the sequence's own ease is never applied,
        /// whereas DOTween eases a whole Sequence by the ease set on it.
        /// </summary>
        internal override void Goto(float time)
        {
            if (completed || time < delay)
            {
                return;
            }

            foreach (var (tween, offset) in items.Where(item => time - delay >= item.offset))
            {
                tween.Goto(time - delay - offset);
            }

            if (time - delay >= length)
            {
                Complete();
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenRunner.Play(new Sequence());

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0;
            return TweenRunner.Play(new Tweener(duration, () => start = getter(), e => setter(start + (endValue - start) * e)));
        }

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration) =>
            TweenRunner.Play(new Tweener(duration, null, e => setter(startValue + (endValue - startValue) * e)));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Target is never checked, so the tween goes on setting a destroyed object's transform;
        /// DOTween's default safe mode kills a tween whose target has been destroyed.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Play(new Tweener(duration, () => start = target.localScale,
                e => target.localScale = start + (endValue - start) * e));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return TweenRunner.Play(new Tweener(duration, () => start = target.localPosition.y, e =>
            {
                var position = target.localPosition;
                position.y = start + (endValue - start) * e;
                target.localPosition = position;
            }));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a =>
            {
                var color = target.color;
                color.a = a;
                target.color = color;
            }, endValue, duration);
    }

    /// <summary>
    /// The hidden behaviour whose Update advances every running tween, as DOTween's own does.
    /// </summary>
    internal class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> running = new List<Tween>();
        private static TweenRunner instance;

        internal static T Play<T>(T tween) where T : Tween
        {
            if (instance == null || !GameObject.scene.Contains(instance.gameObject))
            {
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }

            running.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (var tween in running.ToList())
            {
                tween.Step(Time.deltaTime);
                if (tween.completed)
                {
                    running.Remove(tween);
                }
            }
        }
    }
}
