// Stand-in for Unity's AudioSource: holds its clip and settings and "plays" for the clip's length in simulated time; no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_AudioClip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private bool m_Mute;

        [SerializeField]
        private bool m_Loop;

        private bool _playing;
        private float _start;

        public AudioClip clip
        {
            get { return m_AudioClip; }
            set { m_AudioClip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (_playing && !m_Loop && (m_AudioClip == null || Time.time >= _start + m_AudioClip.length))
                {
                    _playing = false;
                }
                return _playing;
            }
        }

        public void Play()
        {
            _playing = enabled && gameObject.activeInHierarchy && m_AudioClip != null;
            _start = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>
        /// Does nothing in this stub; Unity plays the clip once, alongside any current clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
