/*
 * Central audio switchboard with one source for music, one for one-shot UI sounds, and the ambient
 * controller for level ambience. The music and sound flags are persisted in PlayerPrefs, where 0
 * means on, and are applied by enabling or disabling the matching source. Clips come either from
 * Resources or from AudioContainer assets in the settings bundle, which are cached by name. When
 * the level or ToyToy scene loads, it stops ambience and subscribes a handler that starts location
 * or blast music when the matching loading screen closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoSingleton<AudioManager>
{
    /// <summary>
    /// The clip is cached after the first successful lookup so later calls skip the container; it
    /// is not serialized with the scene.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public AudioClip locationMusicClip;

    [NonSerialized]
    [HideInInspector]
    public AudioClip blastMusicClip;

    public AudioSource gameMusic;
    public AudioSource uiAudioSource;
    public AmbientSoundPlayerController ambientPlayers;

    private bool _musicOn;
    private bool _soundOn;
    /// <summary>
    /// Containers found in the settings bundle, keyed by name. Misses are not stored, so a missing
    /// container is searched for again on every call.
    /// </summary>
    private Dictionary<string, AudioContainer> audioContainers = new Dictionary<string, AudioContainer>();

    /// <summary>
    /// When true, closing the level loading screen starts neither location music nor ambience;
    /// blast music is not affected.
    /// </summary>
    private bool _lockAutoplay;

    void Start()
    {
        SceneLoader.OnSceneWasLoaded += SceneManager_activeSceneChanged;

        // _musicOn starts false, so a saved off state changes nothing inside SwitchMusic. The
        // explicit update calls that follow apply the state either way.
        SwitchMusic(PlayerPrefs.GetInt("PlayerPrefs.MuteMusic") == 0);
        UpdateMusicPlayers();
        SwitchSound(PlayerPrefs.GetInt("PlayerPrefs.MuteSound") == 0);
        UpdateUISource();
        UpdateSoundSources();
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        UISceneLoadingScreen.OnCloseLoadingScreen -= StartMusicOnLoadingScreenClosed;
        SceneLoader.OnSceneWasLoaded -= SceneManager_activeSceneChanged;
    }

    // UI sound is played using Unity UI buttons
    public void PlayDefaultUISound(AudioClipType clipType)
    {
        // A type without a case keeps the empty name, which PlayUISound(string) ignores. "none" is
        // passed on as an ordinary clip name.
        string uiClipName = string.Empty;
        float volumeScale = 1.0f;
        switch (clipType)
        {
            case AudioClipType.StartGameUIButton:
                uiClipName = "ui_play";       
                break;
            case AudioClipType.QuestDone:
                uiClipName = "ui_quest_done";
                break;
            case AudioClipType.FillUIQuestSlider:
                uiClipName = "ui_quest_fill";
                break;
            case AudioClipType.DefaultButton:
                uiClipName = "ui_confirm";
                break;
            case AudioClipType.DefaultClick:
                uiClipName = "ui_confirm";
                break;
            case AudioClipType.DefaultWindowOpen:
                uiClipName = "ui_popup";
                // volumeScale goes to PlayOneShot, so 2.0 doubles this clip relative to the source
                // volume and 0.4 lowers it.
                volumeScale = 2.0f;
                break;
            case AudioClipType.DefaultCloseButton:
                uiClipName = "ui_close";
                break;
            case AudioClipType.DefaultClickTab:
                uiClipName = "ui_tab";
                break;
            case AudioClipType.Logo:
                uiClipName = "logo";
                volumeScale = 0.7f;
                break;
            case AudioClipType.CustomCloseButton:
                uiClipName = "ui_custom_button_close";
                break;
            case AudioClipType.CustomOpenPopup:
                uiClipName = "ui_custom_open";
                break;
            case AudioClipType.CustomPlayButton:
                uiClipName = "ui_custom_play_button";
                break;
            case AudioClipType.GetRewardButton:
                uiClipName = "reward_button";
                break;
            case AudioClipType.WoodenFence:
                uiClipName = "wooden_fence";
                volumeScale = 0.4f;
                break;
            case AudioClipType.DefaultWindowClose:
                uiClipName = "none";
                volumeScale = 2.0f;
                break;
            case AudioClipType.AppearObject:
                uiClipName = "none";
                break;
            case AudioClipType.AppearRoads:
                uiClipName = "none";
                break;
            case AudioClipType.ApprearPlants:
                uiClipName = "none";
                break;
        }

        PlayUISound(uiClipName, volumeScale);
    }

    // Play a UI sound directly from the AudioClip object
    public void PlayUISound(AudioClip clip, float volumeScale = 1.0f)
    {
        // A disabled UI source means sound is off, and the clip is dropped without error.
        if (uiAudioSource.enabled)
        {
            uiAudioSource.PlayOneShot(clip, volumeScale);
        }
    }

    public void PlayUISoundWithLooping(AudioClip clip, float volumeScale = 1.0f)
    {
        // The clip goes to the music source, whose volume is set to volumeScale and keeps that
        // value for music played later. Nothing happens while music is off.
        if (gameMusic.enabled)
        {
            gameMusic.clip = clip;
            gameMusic.volume = volumeScale;
            UpdateMusicPlayers();
        }
    }

    // Load the clip by the ClipName from the UI resource folder
    public void PlayUISound(string clipName, float volumeScale = 1.0f)
    {
        if (!string.IsNullOrEmpty(clipName))
        {
            // The clip is looked up under the Audio/UI resource folder on every call.
            AudioClip uiClip = ResourceManager.GetResource<AudioClip>("Audio/UI", clipName);
            PlayUISound(uiClip, volumeScale);
        }
    }

    // Play sound from bundle
    public void PlayACSound(string audioContainerName, string clipName)
    {
        // Returns silently when the settings bundle is not loaded, the container cannot be found,
        // or the clip name is empty.
        var container = LoadAudioContainer(audioContainerName);
        if (container != null && !string.IsNullOrEmpty(clipName))
        {
            var data = container.GetAudioData(clipName);
            var clip = AssetBundlesLoader.Instance.GetSoundByAudioData(data);
            // The AudioData entry's own volumeScale is used, so per-clip levels are kept in the
            // container.
            PlayUISound(clip, data.volumeScale);
        }
    }

    public void PlayACSoundOnFrameEnd(string audioContainerName, string clipName)
    {
        StartCoroutine(PlayACSoundOnFrameEndRoutine(audioContainerName, clipName));
    }

    private IEnumerator PlayACSoundOnFrameEndRoutine(string audioContainerName, string clipName)
    {
        // Playback is delayed to the end of the current frame, and the coroutine runs on this
        // manager.
        yield return new WaitForEndOfFrame();
        PlayACSound(audioContainerName, clipName);
    }
    
    private AudioContainer LoadAudioContainer(string audioContainerName)
    {
        // Nothing is read or cached until the settings bundle is loaded.
        if (AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
        {
            AudioContainer container;
            if (!audioContainers.TryGetValue(audioContainerName, out container))
            {
                container = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioContainer>("settings", audioContainerName);
                // UnityEngine.Object's boolean conversion rejects both null and destroyed objects
                // before caching.
                if (container)
                {
                    audioContainers.Add(audioContainerName, container);
                }
            }
            return container;
        }
        return null;
    }

    public void PlayUISoundFromResources(string resPath, float volumeScale = 1.0f, bool loop = false)
    {
        // The clip is loaded from Resources on every call. Whether it was found is logged, and a
        // missing clip is passed on as null.
        AudioClip uiClip = Resources.Load<AudioClip>(resPath);

        Debug.Log("[PlayUISoundFromResources] path: " + resPath + " clip:" + (uiClip != null)); 
        
        // Looping sounds go through the music source and replace the current track, while
        // one-shots go through the UI source.
        if (loop)
        {
            PlayUISoundWithLooping(uiClip, volumeScale);
        }
        else
        {
            PlayUISound(uiClip, volumeScale);
        }
        
        Debug.Log("[PlayUISoundFromResources] _musicOn:" + 
                  _musicOn + 
                  " gameMusic.volume: " +
                  gameMusic.volume +
                  " gameMusic.enabled:" +
                  gameMusic.enabled);
        
        Debug.Log("[PlayUISoundFromResources] _soundOn:" + 
                  _soundOn + 
                  " uiAudioSource.volume: " +
                  uiAudioSource.volume +
                  " uiAudioSource.enabled:" +
                  uiAudioSource.enabled);
        
    }

    public void PlayBlastLevelMusic()
    {
        // The blast theme is fetched once. If the container is unavailable, the call returns and
        // the lookup is tried again next time.
        if (blastMusicClip == null)
        {
            AudioContainer container = LoadAudioContainer("MusicAudioContainer");
            if (container != null)
            {
                var data = container.GetAudioData("rancho_level_blast_theme_full");
                blastMusicClip = AssetBundlesLoader.Instance.GetSoundByAudioData(data);
            }
        }

        if (blastMusicClip == null)
        {
            return;
        }

        // UpdateMusicPlayers starts playback only when music is on and the source is not already
        // playing.
        gameMusic.clip = blastMusicClip;
        UpdateMusicPlayers();
    }

    public void PlayLocationMusic()
    {
        // Uses the same lazy lookup as the blast theme, with the location theme entry.
        if (locationMusicClip == null)
        {
            AudioContainer container = LoadAudioContainer("MusicAudioContainer");
            if (container != null)
            {
                var data = container.GetAudioData("rancho_location_theme_full");
                locationMusicClip = AssetBundlesLoader.Instance.GetSoundByAudioData(data);
            }
        }

        if (locationMusicClip == null)
        {
            return;
        }

        gameMusic.clip = locationMusicClip;
        UpdateMusicPlayers();
    }

    public void SwitchMusic(bool value, bool fromMatch3 = false)
    {
        // Only a real change is stored and saved: 0 for on and 1 for muted. fromMatch3 has no
        // effect on music.
        if (_musicOn != value)
        {
            _musicOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteMusic", _musicOn ? 0 : 1);
            PlayerPrefs.Save();

            UpdateMusicPlayers();
        }
    }

    public void SwitchSound(bool value, bool fromMatch3 = false)
    {
        if (_soundOn != value)
        {
            _soundOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteSound", _soundOn ? 0 : 1);
            PlayerPrefs.Save();

            UpdateUISource();
            // A call with fromMatch3 updates only the UI source and leaves ambience as it is.
            if (!fromMatch3)
            {
                UpdateSoundSources();
            }
        }
    }

    public bool IsMusicOn() { return _musicOn; }
    public bool IsSoundOn() { return _soundOn; }

    public void LockAutoplay(bool locked)
    {
        _lockAutoplay = locked;
    }

    /// <summary>
    /// Ambience follows the sound flag: it starts when sound is on and stops otherwise.
    /// </summary>
    public void PlayAmbient()
    {
        UpdateSoundSources();
    }

    public void StopAmbient()
    {
        ambientPlayers.StopAmbient();
    }

    public void PlayMusic()
    {
        // This check avoids restarting a track that is already playing.
        if (gameMusic.enabled && !gameMusic.isPlaying)
        {
            gameMusic.Play();
        }
    }

    public void StopMusic()
    {
        gameMusic.Stop();
    }

    private void UpdateMusicPlayers()
    {
        // Disabling the source is what mutes music, and the play methods check the enabled flag
        // before using it.
        gameMusic.enabled = _musicOn;
        if (_musicOn)
        {
            PlayMusic();
        }
        else
        {
            StopMusic();
        }
    }

    private void UpdateUISource()
    {
        uiAudioSource.enabled = _soundOn;
    }

    private void UpdateSoundSources()
    {
        if (_soundOn)
        {
            ambientPlayers.PlayAmbient();
        }
        else
        {
            ambientPlayers.StopAmbient();
        }
    }

    /// <summary>
    /// Both scenes subscribe the same handler, which removes itself only when one of its two
    /// loading-screen ids arrives.
    /// </summary>
    private void SceneManager_activeSceneChanged(string arg0, string arg1)
    {
        if (arg1 == "Level_scene")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen += StartMusicOnLoadingScreenClosed;
            StopAmbient();
        }
        else if (arg1 == "ToyToyScene")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen += StartMusicOnLoadingScreenClosed;
            StopAmbient();
        }
    }

    /// <summary>
    /// Each branch unsubscribes before starting music, so one subscription starts music at most
    /// once. Any other screen id leaves the handler subscribed.
    /// </summary>
    private void StartMusicOnLoadingScreenClosed(string nameId)
	{
        if (nameId == "SceneLoadingScreen")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen -= StartMusicOnLoadingScreenClosed;
			if (!_lockAutoplay)
			{
				PlayLocationMusic();
				UpdateSoundSources();
			}
        }
        else if (nameId == "SceneLoadingScreenBlast")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen -= StartMusicOnLoadingScreenClosed;
            PlayBlastLevelMusic();
        }
    }
}
