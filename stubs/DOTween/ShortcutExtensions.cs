// Stand-in for DOTween's shortcut extension methods on Transform, RectTransform and UI Image.
// Start values are read when the tween starts (after its delay); the tween's target is the component.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            var start = default(Vector3);
            return new Tweener(duration, t, () => start = t.localScale, e => t.localScale = Lerp.Vector3(start, endValue, e));
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(duration, t, () => start = t.localScale.x, e =>
            {
                var s = t.localScale;
                s.x = Lerp.Float(start, endValue, e);
                t.localScale = s;
            });
        }

        // Turns each angle the short way round to its end value.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            var start = default(Vector3);
            var delta = default(Vector3);
            return new Tweener(duration, t, () =>
            {
                start = t.localEulerAngles;
                delta = new Vector3(DeltaAngle(start.x, endValue.x), DeltaAngle(start.y, endValue.y), DeltaAngle(start.z, endValue.z));
            }, e => t.localEulerAngles = e == 1f ? endValue : start + delta * e);
        }

        // Relative move: adds its share of `by` to position each step, so several can run together.
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            var applied = Vector3.zero;
            return new Tweener(duration, t, null, e =>
            {
                var now = e == 1f ? by : by * e;
                t.position = t.position + (now - applied);
                applied = now;
            }, () => applied = Vector3.zero);
        }

        // A decaying oscillation of the scale around its start value, ending exactly where it began.
        // vibrato is swings per second (at least 2 swings: out, then back past the start), so the
        // oscillation stays visible at the frame rate; elasticity (0..1) is how far a swing goes past
        // the start.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var start = default(Vector3);
            int swings = Math.Max(2, (int)Math.Round(vibrato * duration));
            var tween = new Tweener(duration, t, () => start = t.localScale,
                e => t.localScale = e >= 1f ? start : start + punch * PunchShape(e, swings, elasticity));
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(duration, t, () => start = t.position.y, e =>
            {
                var p = t.position;
                p.y = Lerp.Float(start, endValue, e);
                t.position = p;
            });
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            var start = default(Vector2);
            return new Tweener(duration, t, () => start = t.anchoredPosition, e => t.anchoredPosition = Lerp.Vector2(start, endValue, e));
        }

        public static Tweener DOColor(this Image image, Color endValue, float duration)
        {
            var start = default(Color);
            return new Tweener(duration, image, () => start = image.color, e => image.color = Lerp.Color(start, endValue, e));
        }

        // Fades the alpha only; the colour's other channels are left as they are.
        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(duration, image, () => start = image.color.a, e =>
            {
                var c = image.color;
                c.a = Lerp.Float(start, endValue, e);
                image.color = c;
            });
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        static float PunchShape(float progress, int swings, float elasticity)
        {
            float wave = (float)Math.Sin(Math.PI * swings * progress);
            if (wave < 0f) wave *= Math.Max(0f, Math.Min(1f, elasticity));
            return wave * (1f - progress);
        }
    }
}
