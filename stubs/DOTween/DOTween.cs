// Small working replacement for DOTween, which no registry serves: own code, only what the game calls.
// Tweens advance on the engine stand-in's frames, through a MonoBehaviour this replacement makes.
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
        InCubic,
        InBounce,
        OutFlash,
        OutSine,
        OutExpo
    }

    /// <summary>Runs from the value at its start, after the delay, to the end value over the duration,
    /// then calls OnComplete once.</summary>
    public abstract class Tween
    {
        private readonly float _duration;
        private float _delay, _elapsed;
        private Ease _ease;
        private Action _onComplete;
        private Action<float> _apply;
        private bool _killed, _completed;
        internal object target;

        protected Tween(float duration) => _duration = duration;

        protected abstract Action<float> Begin();

        public Tween SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        public void Kill() => _killed = true;

        public bool IsActive() => !_killed && !_completed;

        /// <summary>Returns false once the tween is over.</summary>
        internal bool Advance(float deltaTime)
        {
            if (_killed) return false;
            _elapsed += deltaTime;
            if (_elapsed < _delay) return true;
            _apply ??= Begin();
            var t = _duration <= 0 ? 1 : Math.Min(1, (_elapsed - _delay) / _duration);
            _apply(Evaluate(_ease, t));
            if (t < 1) return true;
            _completed = true;
            _onComplete?.Invoke();
            return false;
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InCubic: return t * t * t;
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                // OutFlash here is a plain cubic ease-out, 1 − (1 − t)³; in DOTween the Flash
                // eases make the value flash back and forth instead.
                case Ease.OutFlash: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    /// <summary>Tweens one value: begin reads the start value and gives back the setter for a progress.</summary>
    public sealed class Tweener : Tween
    {
        private readonly Func<Action<float>> _begin;

        internal Tweener(Func<Action<float>> begin, float duration) : base(duration) => _begin = begin;

        protected override Action<float> Begin() => _begin();
    }

    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static TweenRunner _runner;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Add(new Tweener(() =>
            {
                var start = getter();
                return t => setter(start + (endValue - start) * t);
            }, duration));

        internal static Tweener Add(Tweener tween)
        {
            // A new scene has no runner: the tweens of the old one go with it.
            if (_runner == null)
            {
                Tweens.Clear();
                _runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }

            Tweens.Add(tween);
            return tween;
        }

        internal static void Kill(object target)
        {
            foreach (var tween in Tweens.Where(t => t.target == target)) tween.Kill();
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in Tweens.ToList())
            {
                try
                {
                    if (!tween.Advance(deltaTime)) Tweens.Remove(tween);
                }
                catch (Exception e)
                {
                    Tweens.Remove(tween);
                    Debug.LogException(e);
                }
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, start => endValue - start, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            On(target, DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, start => endValue - start, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, start => Turn(start, endValue), duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, start => Turn(start, endValue), duration);

        private static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> change, float duration) =>
            On(target, DOTween.Add(new Tweener(() =>
            {
                var start = getter();
                var by = change(start);
                return t => setter(start + by * t);
            }, duration)));

        private static Tweener On(object target, Tweener tween)
        {
            tween.target = target;
            return tween;
        }

        /// <summary>Kills every tween started on the target by these shortcuts.</summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);

        /// <summary>Each angle turns the short way round to its end value.</summary>
        private static Vector3 Turn(Vector3 from, Vector3 to) => new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));

        private static float Turn(float from, float to)
        {
            var d = (to - from) % 360f;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        /// <summary>Swings the scale out by punch and back, vibrato times more, ending where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            On(target, DOTween.Add(new Tweener(() =>
            {
                var start = target.localScale;
                return t => target.localScale = start + punch * (MathF.Sin(t * MathF.PI * (vibrato + 1)) * (1 - t * elasticity));
            }, duration)));

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            On(target, DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration));

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            On(target, DOTween.To(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration));
    }
}
