/*
 * Plays ambient clips in the level scene by alternating two audio sources. Each switch makes the
 * idle source primary, starts a random clip on it, and transitions the mixer to that source's
 * snapshot. Scene-load events decide whether ambience starts or stops. While the component is
 * enabled, Update retries the switch every frame, and a new clip is chosen once the current clip's
 * length has elapsed. Stopping sets the LocationItemsVolume mixer parameter to -80, stops both
 * sources and disables the component.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AmbientSoundPlayerController : MonoBehaviour
{
    private enum AmbientType
    {
        None,
        Music,
        AmbientSound,
    }

    [System.Serializable]
    public class AmbientSoundPlayer
    {
        public AudioSource source;
        public AudioMixerSnapshot snaphot;
    }

    public AmbientSoundPlayer player1;
    public AmbientSoundPlayer player2;

    public AudioClip[] ambientSounds;

    public float transitionDuration;

    /// <summary>
    /// This is set only from the scene-loaded event, and every play decision compares it with
    /// "Level_scene".
    /// </summary>
    private string _activeSceneName;

    private AmbientType _currentAmbientType;

    /// <summary>
    /// This holds the Time.time at which the current clip ends. StopAmbient resets it to zero, so
    /// the next check switches at once.
    /// </summary>
    private float _nextSwapTime;

    /// <summary>
    /// These are the roles of player1 and player2, swapped on every clip switch.
    /// </summary>
    private AmbientSoundPlayer _primaryPlayer;
    private AmbientSoundPlayer _waitingPlayer;

    private AudioMixer _audioMixer;

    void Awake()
    {
        // The mixer is loaded from Resources by path, and its LocationItemsVolume parameter is set
        // when ambience starts and when it stops.
        _audioMixer = Resources.Load("Audio/MainAudioMixer") as AudioMixer;

        InitPlayers();

        SceneLoader.OnSceneWasLoaded += SceneManager_activeSceneChanged;
    }

    void OnDestroy()
    {
        SceneLoader.OnSceneWasLoaded -= SceneManager_activeSceneChanged;
    }

    void Update()
    {
        TrySwitchAmbient();
    }

    public void PlayAmbient()
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogWarning(_activeSceneName);
        }

        // Nothing starts when sound is muted or the scene is not the level, and the enabled flag
        // is left as it was.
        if (!AudioManager.Instance.IsSoundOn() || _activeSceneName != "Level_scene")
        {
            return;
        }

        // Enabling the component resumes the per-frame TrySwitchAmbient calls in Update.
        enabled = true;
        
        _audioMixer.SetFloat("LocationItemsVolume", 0);

        if (TrySwitchAmbient())
        {
            return;
        }

        // This fallback runs when no switch happened, for example with a single clip or before
        // _nextSwapTime. The first clip restarts on the primary source without a snapshot
        // transition.
        _primaryPlayer.source.clip = ambientSounds[0];
        _primaryPlayer.source.Play();
    }

    public void StopAmbient()
    {
        _audioMixer.SetFloat("LocationItemsVolume", -80.0f);

        _primaryPlayer.source.Stop();
        _waitingPlayer.source.Stop();

        _currentAmbientType = AmbientType.None;
        _nextSwapTime = 0;

        enabled = false;
    }

    private void InitPlayers()
    {
        _primaryPlayer = player1;
        _waitingPlayer = player2;
    }

    private void SwapPlayers()
    {
        AmbientSoundPlayer tempPlayer = _primaryPlayer;
        _primaryPlayer = _waitingPlayer;
        _waitingPlayer = tempPlayer;
    }

    private bool TrySwitchAmbient()
    {
        // With one clip or none there is nothing to alternate between, so no switch occurs.
        if (!ShouldSwitchClip() || ambientSounds.Length <= 1)
        {
            return false;
        }

        SwapPlayers();

        _currentAmbientType = GetNewAmbientType();

        // The integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can
        // be picked, including the clip that just played.
        _primaryPlayer.source.clip = ambientSounds[Random.Range(0, ambientSounds.Length)];
        // For example, at Time.time 12 with a 30-second clip, the next switch is due at 42.
        _nextSwapTime = Time.time + _primaryPlayer.source.clip.length;
        _primaryPlayer.source.Play();

        // The newly primary player's snapshot is blended in over transitionDuration seconds, which
        // moves the mix away from the previous source.
        _primaryPlayer.snaphot.TransitionTo(transitionDuration);

        return true;
    }

    private bool ShouldSwitchClip()
    {
        return (_activeSceneName == "Level_scene")
            && (Time.time >= _nextSwapTime);
    }

    private AmbientType GetNewAmbientType()
    {
        if (_activeSceneName == "Level_scene")
        {
            return AmbientType.AmbientSound;
        }

        return AmbientType.None;
    }

    /// <summary>
    /// arg0 is ignored; only the name of the newly loaded scene is used.
    /// </summary>
    private void SceneManager_activeSceneChanged(string arg0, string currentSceneName)
    {
        _activeSceneName = currentSceneName;
        if (_activeSceneName == "Level_scene")
        {
            PlayAmbient();
        }
        else
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogWarning("STOPPED");
            }
            StopAmbient();
        }
    }
}
