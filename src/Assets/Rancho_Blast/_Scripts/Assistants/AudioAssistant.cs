/*
 * Plays sound effects through two AudioSources that Awake adds: one for one-shots and one for a
 * repeating cyclic clip. A clip is found by name, first in the inspector list and then in
 * Resources under clipsFolder, and is cached either way. The sound and music switches are static,
 * so they outlast the instance and are applied again when a new one wakes. Every static call does
 * nothing while there is no instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class AudioAssistant : MonoBehaviour
    {
        public static AudioAssistant main;

        public string clipsFolder = "Audio/Match3/";
        public List<AudioClip> clips = new List<AudioClip>();
        public AudioSource music;

        private static bool _soundOn = true;
        private static bool _musicOn = true;

        private AudioSource _sfx;
        private AudioSource _cyclic;
        private readonly Dictionary<string, AudioClip> _cache = new Dictionary<string, AudioClip>();

        public static bool SoundOn
        {
            get { return _soundOn; }
        }

        public static bool MusicOn
        {
            get { return _musicOn; }
        }

        private void Awake()
        {
            main = this;
            _sfx = gameObject.AddComponent<AudioSource>();
            _cyclic = gameObject.AddComponent<AudioSource>();
            foreach (var clip in clips)
            {
                if (clip != null)
                {
                    _cache[clip.name] = clip;
                }
            }
            Apply();
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        private void Update()
        {
            // The cyclic clip is restarted here each time it ends, rather than looped by the
            // source, and never while sound is off; StopCyclic clears the clip to end this.
            if (_cyclic.clip != null && !_cyclic.isPlaying && _soundOn)
            {
                _cyclic.Play();
            }
        }

        private AudioClip GetClip(string clipName)
        {
            AudioClip clip;
            if (!_cache.TryGetValue(clipName, out clip))
            {
                clip = Resources.Load<AudioClip>(clipsFolder + clipName);
                // A missing clip is cached as null, so it is not looked up again.
                _cache[clipName] = clip;
            }
            return clip;
        }

        private void Apply()
        {
            _sfx.mute = !_soundOn;
            _cyclic.mute = !_soundOn;
            if (music != null)
            {
                music.mute = !_musicOn;
            }
        }

        public static void Shot(string clipName, float volume = 1f)
        {
            // With sound off the clip is not even loaded.
            if (main == null || !_soundOn || string.IsNullOrEmpty(clipName))
            {
                return;
            }
            var clip = main.GetClip(clipName);
            if (clip != null)
            {
                main._sfx.PlayOneShot(clip, volume);
            }
        }

        public static void ShotWithDelay(string clipName, float delay)
        {
            if (main != null)
            {
                // The coroutine runs on the instance, so the sound switch is checked when it
                // fires, not when it is scheduled.
                main.StartCoroutine(main.ShotRoutine(clipName, delay));
            }
        }

        private IEnumerator ShotRoutine(string clipName, float delay)
        {
            yield return new WaitForSeconds(delay);
            Shot(clipName);
        }

        public static void PlayCyclic(string clipName, float volume = 1f)
        {
            if (main == null)
            {
                return;
            }
            // The clip is stored even with sound off, so Update starts it once sound is switched
            // back on.
            main._cyclic.clip = main.GetClip(clipName);
            main._cyclic.volume = volume;
            if (_soundOn && main._cyclic.clip != null)
            {
                main._cyclic.Play();
            }
        }

        public static void StopCyclic()
        {
            if (main == null)
            {
                return;
            }
            main._cyclic.Stop();
            main._cyclic.clip = null;
        }

        public static void SwitchSound(bool value)
        {
            // The value is stored even without an instance, and the next Awake applies it.
            _soundOn = value;
            if (main != null)
            {
                main.Apply();
            }
        }

        public static void SwitchMusic(bool value)
        {
            _musicOn = value;
            if (main != null)
            {
                main.Apply();
            }
        }
    }
}
