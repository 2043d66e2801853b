// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence moving over simulated time, with delay, ease, loops and callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// Only Normal and Late exist here; DOTween's UpdateType also has Fixed and Manual.
    /// </summary>
    public enum UpdateType
    {
        Normal,
        Late
    }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object Id;
        internal object Target;
        internal float Delay;
        internal float DelayElapsed;
        internal float Dur;
        internal int Loops = 1;
        internal LoopType LoopKind;
        internal Ease EaseType = Ease.OutQuad;
        internal Func<float, float> CustomEase;
        internal bool AutoKill = true;
        internal bool Relative;
        internal UpdateType UpdateKind;
        internal bool Independent;
        internal TweenCallback OnStartCallback;
        internal TweenCallback OnCompleteCallback;
        internal TweenCallback OnKillCallback;
        internal bool Killed;
        internal bool Started;
        internal bool Completed;
        internal bool Playing = true;
        internal bool Backwards;
        internal bool Done;
        internal float Position;
        internal Sequence Parent;

        internal float FullDuration
        {
            get { return Loops < 0 ? float.PositiveInfinity : Dur * Loops; }
        }

        internal float NestedDuration
        {
            get { return Delay + Dur * Math.Max(1, Loops); }
        }

        internal virtual void Startup()
        {
        }

        internal abstract void Render(float eased);

        internal void Advance(float dt)
        {
            if (Killed || !Playing)
            {
                return;
            }
            dt *= timeScale;
            if (!Backwards && DelayElapsed < Delay)
            {
                DelayElapsed += dt;
                if (DelayElapsed < Delay)
                {
                    return;
                }
                dt = DelayElapsed - Delay;
                DelayElapsed = Delay;
            }
            GotoPosition(Position + (Backwards ? -dt : dt));
        }

        internal void GotoPosition(float position)
        {
            var full = FullDuration;
            position = Mathf.Clamp(position, 0f, full);
            if (!Started)
            {
                Started = true;
                Startup();
                if (OnStartCallback != null)
                {
                    OnStartCallback();
                }
            }
            Position = position;
            var loop = Math.Max(0, Loops - 1);
            var fraction = 1f;
            if (position < full && Dur > 0f)
            {
                loop = (int)(position / Dur);
                fraction = Mathf.Clamp01((position - loop * Dur) / Dur);
            }
            if (LoopKind == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            Render(CustomEase != null ? CustomEase(fraction) : Easing.Evaluate(EaseType, fraction));
            if (Killed)
            {
                return;
            }
            Done = Backwards ? position <= 0f : position >= full;
            if (Done)
            {
                Playing = false;
            }
            if (!Backwards && position >= full && !Completed)
            {
                Completed = true;
                if (OnCompleteCallback != null)
                {
                    OnCompleteCallback();
                }
            }
            else if (position < full)
            {
                Completed = false;
            }
        }

        internal void NestedGoto(float local)
        {
            if (Killed || (!Started && local < Delay))
            {
                return;
            }
            Backwards = false;
            GotoPosition(local - Delay);
        }

        public bool IsPlaying()
        {
            return !Killed && Playing;
        }

        public float Duration(bool includeLoops = true)
        {
            return includeLoops ? FullDuration : Dur;
        }

        public void Complete()
        {
            Complete(false);
        }

        /// <summary>
        /// withCallbacks is ignored here, whereas DOTween uses it to choose whether a sequence's
        /// internal callbacks fire on completion.
        /// </summary>
        public void Complete(bool withCallbacks)
        {
            if (Killed || Loops < 0)
            {
                return;
            }
            Backwards = false;
            GotoPosition(FullDuration);
            if (AutoKill && Parent == null)
            {
                Kill();
            }
        }

        public void Kill(bool complete = false)
        {
            if (Killed)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            if (Killed)
            {
                return;
            }
            Killed = true;
            Playing = false;
            var sequence = this as Sequence;
            if (sequence != null)
            {
                sequence.KillNested();
            }
            if (OnKillCallback != null)
            {
                OnKillCallback();
            }
        }

        public void Goto(float to, bool andPlay)
        {
            if (Killed)
            {
                return;
            }
            Backwards = to < Position;
            DelayElapsed = Delay;
            GotoPosition(to);
            Backwards = false;
            Playing = andPlay;
        }

        public void PlayBackwards()
        {
            Backwards = true;
            Done = false;
            Playing = !Killed;
        }

        public void Rewind(bool includingDelay = true)
        {
            if (Killed)
            {
                return;
            }
            if (Started)
            {
                Backwards = true;
                GotoPosition(0f);
            }
            Backwards = false;
            Playing = false;
            Done = false;
            DelayElapsed = includingDelay ? 0f : Delay;
        }

        public void Restart(bool includeDelay = true)
        {
            Rewind(includeDelay);
            Playing = !Killed;
        }

        public YieldInstruction WaitForCompletion()
        {
            return DOTween.EnsureDriver().StartCoroutine(WaitRoutine());
        }

        private IEnumerator WaitRoutine()
        {
            while (!Killed && !Completed)
            {
                yield return null;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Action StartupAction;
        internal Action FromAction;
        internal Action<float> Apply;

        internal override void Startup()
        {
            if (StartupAction != null)
            {
                StartupAction();
            }
        }

        internal override void Render(float eased)
        {
            Apply(eased);
        }
    }

    internal sealed class PlainTweener : Tweener
    {
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
        private float _lastStart;
        private float _time;

        internal Sequence()
        {
            EaseType = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(Dur, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(_lastStart, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Active.Remove(t);
            t.Parent = this;
            _lastStart = atPosition;
            var index = _items.FindLastIndex(i => i.Key <= atPosition) + 1;
            _items.Insert(index, new KeyValuePair<float, Tween>(atPosition, t));
            Dur = Math.Max(Dur, atPosition + t.NestedDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _lastStart = Dur;
            Dur += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (var i = 0; i < _items.Count; i++)
            {
                _items[i] = new KeyValuePair<float, Tween>(_items[i].Key + interval, _items[i].Value);
            }
            _lastStart = 0f;
            Dur += interval;
            return this;
        }

        internal override void Render(float eased)
        {
            var time = Mathf.Clamp(eased * Dur, 0f, Dur);
            var forward = time >= _time;
            _time = time;
            for (var n = 0; n < _items.Count; n++)
            {
                var item = _items[forward ? n : _items.Count - 1 - n];
                var t = item.Value;
                var local = Mathf.Clamp(time - item.Key, 0f, t.NestedDuration);
                if (!t.Started || local - t.Delay != t.Position)
                {
                    t.NestedGoto(local);
                }
            }
        }

        internal void KillNested()
        {
            foreach (var item in _items)
            {
                item.Value.Kill();
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Empty in this stub: DOTween's TweenerCore holds the getter, setter, start and end values and
    /// plugin options, none of which exist here.
    /// </summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions
    {
    }
}
