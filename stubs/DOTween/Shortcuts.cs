// Stand-in for DOTween's shortcut extensions (DG.Tweening): DO... tweens on Transform, RectTransform, Graphic, CanvasGroup and UI controls.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>
    /// DOTween's PathMode also has Ignore and TopDown2D; DOPath and DOLocalPath here take the mode
    /// but ignore it.
    /// </summary>
    public enum PathMode
    {
        Full3D = 1,
        Sidescroller2D = 3
    }

    /// <summary>
    /// Only Fast exists here, while DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd; every method here that takes a mode ignores it.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    public static partial class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.position, v => target.position = Snap(v, snapping), endValue, duration));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, false, 0, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, false, 1, endValue, duration, snapping);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, false, 2, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, true, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, true, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, true, 2, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Scale(target, 0, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Scale(target, 1, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = DOTween.Make(new PlainTweener(), () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                (a, b, e) => a + new Vector3(Turn(a.x, b.x), Turn(a.y, b.y), Turn(a.z, b.z)) * e, (a, b) => a + b);
            return Own(target, t);
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return Blend(target, byValue, duration, d => target.position = Snap(target.position + d, snapping));
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return Blend(target, byValue, duration, d => target.localPosition = Snap(target.localPosition + d, snapping));
        }

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            return Blend(target, byValue, duration, d => target.localScale += d);
        }

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Blend(target, byValue, duration, d => target.rotation = target.rotation * Quaternion.Euler(d));
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Blend(target, byValue, duration, d => target.localRotation = target.localRotation * Quaternion.Euler(d));
        }

        /// <summary>
        /// Unlike DOTween, which samples the curve at the given resolution to move along it at an
        /// even speed, this ignores resolution, pathMode and gizmoColor; it shares time by the
        /// straight-line length of each segment and computes Catmull-Rom points per segment, so on
        /// a curved path the speed changes from segment to segment (DOLocalPath does the same).
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, path, duration, pathType, () => target.position, p => target.position = p);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, path, duration, pathType, () => target.localPosition, p => target.localPosition = p);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition = Snap(new Vector2(x, target.anchoredPosition.y), snapping), endValue, duration));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Own(target, DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Own(target, DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Own(target, DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration));
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.orthographicSize, v => target.orthographicSize = v, endValue, duration));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.value, v => target.value = snapping ? Mathf.Round(v) : v, endValue, duration));
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = snapping ? Mathf.Round(v) : v, endValue, duration));
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return Own(target, DOTween.To(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = snapping ? Mathf.Round(v) : v, endValue, duration));
        }

        internal static Tweener Own(object target, Tweener t)
        {
            t.Target = target;
            return t;
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        private static float Turn(float from, float to)
        {
            return Mathf.Repeat(to - from + 180f, 360f) - 180f;
        }

        private static Tweener Axis(Transform target, bool local, int axis, float endValue, float duration, bool snapping)
        {
            return Own(target, DOTween.To(() => (local ? target.localPosition : target.position)[axis], x =>
            {
                var p = local ? target.localPosition : target.position;
                p[axis] = snapping ? Mathf.Round(x) : x;
                if (local)
                {
                    target.localPosition = p;
                }
                else
                {
                    target.position = p;
                }
            }, endValue, duration));
        }

        private static Tweener Scale(Transform target, int axis, float endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.localScale[axis], x =>
            {
                var s = target.localScale;
                s[axis] = x;
                target.localScale = s;
            }, endValue, duration));
        }

        private static Tweener Blend(object target, Vector3 byValue, float duration, Action<Vector3> addDelta)
        {
            var applied = Vector3.zero;
            var t = new PlainTweener { Dur = duration };
            t.StartupAction = () => applied = Vector3.zero;
            t.Apply = e =>
            {
                var value = byValue * e;
                addDelta(value - applied);
                applied = value;
            };
            return Own(target, DOTween.Register(t));
        }

        private static Tweener Path(Transform target, Vector3[] path, float duration, PathType type, Func<Vector3> getter, Action<Vector3> setter)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            var t = new PlainTweener { Dur = duration };
            t.StartupAction = () =>
            {
                points.Add(getter());
                points.AddRange(path);
                for (var i = 1; i < points.Count; i++)
                {
                    lengths.Add(Vector3.Distance(points[i - 1], points[i]));
                }
            };
            t.Apply = e =>
            {
                var distance = Mathf.Clamp01(e) * lengths.Sum();
                var i = 0;
                while (i < lengths.Count - 1 && distance > lengths[i])
                {
                    distance -= lengths[i++];
                }
                if (e >= 1f || lengths.Count == 0)
                {
                    setter(points[points.Count - 1]);
                    return;
                }
                var u = lengths[i] > 0f ? distance / lengths[i] : 1f;
                var p1 = points[i];
                var p2 = points[i + 1];
                if (type == PathType.Linear)
                {
                    setter(Vector3.LerpUnclamped(p1, p2, u));
                    return;
                }
                var p0 = points[Math.Max(0, i - 1)];
                var p3 = points[Math.Min(points.Count - 1, i + 2)];
                setter(0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u)));
            };
            return Own(target, DOTween.Register(t));
        }
    }
}
