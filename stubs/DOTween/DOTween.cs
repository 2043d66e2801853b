// Stand-in for DOTween (DG.Tweening): the DOTween entry points, the hidden updater object, and the tween settings chain.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Lacks DOTween's W = 16 member; the other values match.
    /// </summary>
    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static DOTweenComponent _driver;

        /// <summary>
        /// Takes no arguments and returns nothing here; it only creates the hidden updater object.
        /// DOTween.Init, by contrast, takes optional recycle, safe mode and log settings and
        /// returns an IDOTweenInit.
        /// </summary>
        public static void Init()
        {
            EnsureDriver();
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(new PlainTweener(), getter, setter, endValue, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(new PlainTweener(), getter, setter, endValue, duration, (a, b, e) => Mathf.RoundToInt(a + (b - a) * e), (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(new PlainTweener(), getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(new PlainTweener(), getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(new TweenerCore<Color, Color, ColorOptions>(), getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        }

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var end = new Color(0f, 0f, 0f, endValue);
            return Make(new TweenerCore<Color, Color, ColorOptions>(), getter, setter, end, duration, (a, b, e) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * e), (a, b) => new Color(a.r, a.g, a.b, a.a + b.a));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var count = 0;
            foreach (var t in Active.ToArray())
            {
                if (!t.Killed && (ReferenceEquals(t.Target, targetOrId) || Equals(t.Id, targetOrId)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int Restart(object target, object id, bool includeDelay = true)
        {
            var count = 0;
            foreach (var t in Active.ToArray())
            {
                if (!t.Killed && ReferenceEquals(t.Target, target) && Equals(t.Id, id))
                {
                    t.Restart(includeDelay);
                    count++;
                }
            }
            return count;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            EnsureDriver();
            Active.Add(tween);
            return tween;
        }

        internal static DOTweenComponent EnsureDriver()
        {
            if (!_driver)
            {
                Active.Clear();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            return _driver;
        }

        internal static T Make<T, TValue>(T t, DOGetter<TValue> getter, DOSetter<TValue> setter, TValue endValue, float duration,
            Func<TValue, TValue, float, TValue> lerp, Func<TValue, TValue, TValue> add) where T : Tweener
        {
            var start = default(TValue);
            var end = endValue;
            t.Dur = duration;
            t.StartupAction = () =>
            {
                start = getter();
                if (t.Relative)
                {
                    end = add(start, end);
                }
            };
            t.FromAction = () =>
            {
                var current = getter();
                start = t.Relative ? add(current, end) : end;
                end = current;
                setter(start);
                t.StartupAction = null;
            };
            t.Apply = e => setter(e == 1f ? end : lerp(start, end, e));
            return Register(t);
        }

        internal static void Tick(UpdateType type)
        {
            foreach (var t in Active.ToArray())
            {
                if (t.Killed || t.UpdateKind != type)
                {
                    continue;
                }
                var target = t.Target as Object;
                if (!ReferenceEquals(target, null) && !target)
                {
                    t.Kill();
                    continue;
                }
                t.Advance(t.Independent ? Time.unscaledDeltaTime : Time.deltaTime);
                if (t.Done && !t.Playing && t.AutoKill)
                {
                    t.Kill();
                }
            }
            Active.RemoveAll(t => t.Killed);
        }
    }

    /// <summary>
    /// Drives only Normal and Late tweens, so a tween set to any other UpdateType never advances in
    /// this stub, whereas DOTween also advances Fixed tweens in FixedUpdate.
    /// </summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(UpdateType.Normal);
        }

        private void LateUpdate()
        {
            DOTween.Tick(UpdateType.Late);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            t.CustomEase = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            var end = curve.keys.Length > 0 ? curve.keys[curve.keys.Length - 1].time : 1f;
            t.CustomEase = f => curve.Evaluate(f * end);
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.LoopKind = loopType;
            return t.SetLoops(loops);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.Relative = true;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.UpdateKind = updateType;
            t.Independent = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnStartCallback = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnKillCallback = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            if (t.FromAction != null && !t.Started)
            {
                t.FromAction();
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.Playing = !t.Killed;
            t.Done = false;
            return t;
        }
    }
}
