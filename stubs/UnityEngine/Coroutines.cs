// Stand-in for Unity's coroutine machinery: Coroutine, yield instructions and AsyncOperation over simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private Func<bool> _waiting;
        private bool _waitEndOfFrame;
        internal readonly IEnumerator Root;
        internal string MethodName;
        internal bool IsDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            IsDone = true;
            _owner.Coroutines.Remove(this);
        }

        internal void Tick(bool endOfFrame)
        {
            if (IsDone || _waitEndOfFrame != endOfFrame || (_waiting != null && _waiting()))
            {
                return;
            }
            Advance();
        }

        internal void Advance()
        {
            _waiting = null;
            _waitEndOfFrame = false;
            while (!IsDone)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (IsDone)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                Wait(current);
                return;
            }
        }

        private void Wait(object current)
        {
            var seconds = current as WaitForSeconds;
            var other = current as Coroutine;
            var operation = current as AsyncOperation;
            if (seconds != null)
            {
                var until = Time.time + seconds.Seconds;
                // Resumes in the frame nearest to its time, so float sums of the fixed frame step do not push it a frame late.
                _waiting = () => Time.time < until - UnityHost.FrameTime * 0.5f;
            }
            else if (other != null)
            {
                _waiting = () => !other.IsDone;
            }
            else if (operation != null)
            {
                _waiting = () => !operation.isDone;
            }
            else if (current is WaitForEndOfFrame)
            {
                _waitEndOfFrame = true;
            }
            var frame = Time.frameCount;
            if (_waiting == null && !_waitEndOfFrame)
            {
                _waiting = () => Time.frameCount == frame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Coroutine.Wait handles a yielded WaitForFixedUpdate like any other value, so in this stub
    /// the routine resumes on the next frame. Unity resumes it after the next fixed (physics) step
    /// instead.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until - 1e-5f; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private float _progress;
        private Func<bool> _poll;
        internal Action OnActivate;

        /// <summary>
        /// In this stub, a handler added after Finish has run is never called. Unity calls a
        /// handler registered on an already completed operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public AsyncOperation()
        {
        }

        internal AsyncOperation(Func<bool> poll)
        {
            Poll(poll);
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            get { return _isDone ? 1f : _progress; }
        }

        internal void Poll(Func<bool> poll)
        {
            _poll = poll;
            UnityHost.Operations.Add(this);
        }

        internal void SetProgress(float value)
        {
            _progress = value;
        }

        internal bool Update()
        {
            if (_isDone || !_poll())
            {
                return _isDone;
            }
            if (!allowSceneActivation)
            {
                _progress = 0.9f;
                return false;
            }
            if (OnActivate != null)
            {
                OnActivate();
            }
            Finish();
            return true;
        }

        internal void Finish()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
