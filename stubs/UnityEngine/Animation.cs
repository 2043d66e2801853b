// Stand-in for Unity's animation types: clips with lengths, curves that evaluate, Animation/Animator that end after their clips in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    /// <summary>
    /// Animation works out its current clip from Time.time whenever it is asked, not on a per-frame
    /// update. Animator.Play only records the state name, so no clip is sampled or posed. Nothing
    /// in this Animator calls a StateMachineBehaviour's OnStateEnter or OnStateExit, which Unity's
    /// Animator raises on state changes.
    /// </summary>
    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        [SerializeField]
        private float m_Length;

        [SerializeField]
        private bool m_Loop;

        public float length
        {
            get { return m_Length; }
        }

        public float averageDuration
        {
            get { return m_Length; }
        }

        internal bool Loop
        {
            get { return m_Loop; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField]
        private AnimationClip[] m_AnimationClips = new AnimationClip[0];

        internal AnimationClip[] Clips
        {
            get { return m_AnimationClips; }
        }
    }

    public struct Keyframe
    {
        [SerializeField]
        private float m_Time;

        [SerializeField]
        private float m_Value;

        [SerializeField]
        private float m_InTangent;

        [SerializeField]
        private float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public float inTangent
        {
            get { return m_InTangent; }
            set { m_InTangent = value; }
        }

        public float outTangent
        {
            get { return m_OutTangent; }
            set { m_OutTangent = value; }
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
            set { m_Curve = value.OrderBy(k => k.time).ToArray(); }
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0)
            {
                return 0f;
            }
            var last = m_Curve.Length - 1;
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            if (time >= m_Curve[last].time)
            {
                return m_Curve[last].value;
            }
            var i = 0;
            while (m_Curve[i + 1].time < time)
            {
                i++;
            }
            var a = m_Curve[i];
            var b = m_Curve[i + 1];
            var dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            var s = (time - a.time) / dt;
            var s2 = s * s;
            var s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public sealed class AnimationState
    {
        internal AnimationClip Clip;

        public string name
        {
            get { return Clip.name; }
        }

        public float length
        {
            get { return Clip.length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField]
        private AnimationClip m_Animation;

        [SerializeField]
        private AnimationClip[] m_Animations = new AnimationClip[0];

        private readonly List<string> _queue = new List<string>();
        private AnimationClip _current;
        private float _start;

        public bool isPlaying
        {
            get { return Current() != null; }
        }

        public bool IsPlaying(string name)
        {
            var current = Current();
            return current != null && current.name == name;
        }

        public void Play()
        {
            if (m_Animation != null)
            {
                Play(m_Animation.name);
            }
        }

        public bool Play(string animation)
        {
            var clip = GetClip(animation);
            _queue.Clear();
            _current = clip;
            _start = Time.time;
            return clip != null;
        }

        public void PlayQueued(string animation)
        {
            if (Current() == null)
            {
                Play(animation);
            }
            else
            {
                _queue.Add(animation);
            }
        }

        public void Stop()
        {
            _queue.Clear();
            _current = null;
        }

        public AnimationClip GetClip(string name)
        {
            return m_Animations.Concat(new[] { m_Animation }).FirstOrDefault(c => c != null && c.name == name);
        }

        private AnimationClip Current()
        {
            while (_current != null && !_current.Loop && Time.time >= _start + _current.length)
            {
                _start += _current.length;
                _current = _queue.Count == 0 ? null : GetClip(_queue[0]);
                if (_queue.Count > 0)
                {
                    _queue.RemoveAt(0);
                }
            }
            return _current;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Animations.Where(c => c != null).Select(c => new AnimationState { Clip = c }).GetEnumerator();
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly float _length;

        internal AnimatorStateInfo(float length)
        {
            _length = length;
        }

        public float length
        {
            get { return _length; }
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public sealed class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private string _state;
        private float _speed = 1f;

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public PlayableGraph playableGraph { get; internal set; }

        public void Play(string stateName)
        {
            _state = stateName;
        }

        /// <summary>
        /// Unity's Animator.Update evaluates the animator by deltaTime; this body does nothing.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = m_Controller == null ? null : m_Controller.Clips.FirstOrDefault(c => c != null && c.name == _state);
            return new AnimatorStateInfo(clip == null || _speed == 0f ? 0f : clip.length / Mathf.Abs(_speed));
        }
    }
}
