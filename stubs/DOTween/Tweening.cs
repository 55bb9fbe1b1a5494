// Replacement for DOTween (DG.Tweening): the Transform tweens the scripts use. A tween moves its
// value from where it is when made to the target over the duration (linearly), ends exactly on
// the target, then calls its OnComplete. The engine stand-in's frame updates the tweens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal float duration;
        internal double elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool independentUpdate;
        internal int frame;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // true: runs on unscaled time.
        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            independentUpdate = isIndependentUpdate;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            // The start value is read when the tween is made; DOTween reads it when the tween
            // starts playing, so a change made in between is lost here.
            var from = target.localScale;
            return Tweens.Start(target, duration, p => target.localScale = Lerp(from, endValue, p));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.position;
            return Tweens.Start(target, duration, p => target.position = Lerp(from, endValue, p));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.position.y;
            return Tweens.Start(target, duration, p =>
            {
                var position = target.position;
                position.y = Lerp(from, endValue, p);
                target.position = position;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return Tweens.Start(target, duration, p =>
            {
                var position = target.localPosition;
                position.x = Lerp(from, endValue, p);
                target.localPosition = position;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return Tweens.Start(target, duration, p =>
            {
                var position = target.localPosition;
                position.y = Lerp(from, endValue, p);
                target.localPosition = position;
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.eulerAngles;
            var turn = ShortWay(endValue - from);
            return Tweens.Start(target, duration, p => target.eulerAngles = p >= 1f ? endValue : from + turn * p);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localEulerAngles;
            var turn = ShortWay(endValue - from);
            return Tweens.Start(target, duration, p => target.localEulerAngles = p >= 1f ? endValue : from + turn * p);
        }

        /// <summary>
        /// These lerps make every tween linear; DOTween eases with OutQuad unless another ease is
        /// set.
        /// </summary>
        static float Lerp(float from, float to, float p) => p >= 1f ? to : from + (to - from) * p;

        static Vector3 Lerp(Vector3 from, Vector3 to, float p) => p >= 1f ? to : from + (to - from) * p;

        // Each axis turns the short way round.
        static Vector3 ShortWay(Vector3 turn) => new Vector3(ShortWay(turn.x), ShortWay(turn.y), ShortWay(turn.z));

        static float ShortWay(float degrees) => ((degrees % 360f) + 540f) % 360f - 180f;
    }

    internal static class Tweens
    {
        static readonly List<Tweener> running = new List<Tweener>();

        internal static Tweener Start(Transform target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply, frame = Engine.frameCount };
            running.Add(tween);
            return tween;
        }

        // A tween starts on the frame after the one it was made in, so a zero duration ends on the
        // next frame; one whose object was destroyed is dropped.
        internal static void Update(double scaledDelta, double unscaledDelta)
        {
            foreach (var tween in running.Where(t => t.frame != Engine.frameCount).ToList())
            {
                if (!tween.target)
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += tween.independentUpdate ? unscaledDelta : scaledDelta;
                float p = tween.duration <= 0f || tween.elapsed >= tween.duration - 1e-6 ? 1f : (float)(tween.elapsed / tween.duration);
                tween.apply(p);
                if (p >= 1f)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }

        internal static void Clear() => running.Clear();
    }
}
