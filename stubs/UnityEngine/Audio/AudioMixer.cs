// Stand-in for Unity's UnityEngine.Audio mixer assets: exposed parameters and snapshot transitions hold their values.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        internal AudioMixerSnapshot CurrentSnapshot;

        /// <summary>
        /// Always true here; Unity returns false for a name that is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        [SerializeField]
        private AudioMixer m_AudioMixer;

        public void TransitionTo(float timeToReach)
        {
            if (m_AudioMixer != null)
            {
                m_AudioMixer.CurrentSnapshot = this;
            }
        }
    }
}
