// Stand-in for Unity's ParticleSystem: plays for its duration in simulated time (or until stopped when looping); no particles.

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_Duration = 5f;

        [SerializeField]
        private bool m_Looping = true;

        [SerializeField]
        private float m_StartDelay;

        [SerializeField]
        private Color m_StartColor = Color.white;

        private bool _playing;
        private float _start;

        public struct MinMaxGradient
        {
            private readonly Color _color;

            public MinMaxGradient(Color color)
            {
                _color = color;
            }

            public Color color
            {
                get { return _color; }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(_system.m_StartColor); }
                set { _system.m_StartColor = value.color; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public float startDelay
        {
            get { return m_StartDelay; }
            set { m_StartDelay = value; }
        }

        public bool isPlaying
        {
            get
            {
                // A non-looping system stops at start delay plus duration; Unity keeps isPlaying
                // true until its last particle dies, so it can end later.
                if (_playing && !m_Looping && Time.time >= _start + m_StartDelay + m_Duration)
                {
                    _playing = false;
                }
                return _playing;
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                if (!system.isPlaying)
                {
                    system._playing = true;
                    system._start = Time.time;
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system._playing = false;
            }
        }

        public void Clear()
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
