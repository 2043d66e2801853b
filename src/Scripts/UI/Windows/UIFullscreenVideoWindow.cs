/*
 * Plays a fullscreen video clip through MediaPlayerCtrl, with optional timed subtitles and sounds.
 * ChangeVideoClip loads a clip and hooks one-shot ready and end handlers. PlayVideo starts the
 * player and, once per run, the subtitle and sound coroutines, which poll the seek position each
 * frame. Sounds stop the music and ambient audio, and RevertSoundPlay restores them either on
 * close or when the video ends.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Utilities;
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFullscreenVideoWindow : UIBaseWindow
{
	public MediaPlayerCtrl mediaPlayerCtrl;

	public string videoFolderPath;

	public TMP_Text subtitleText;

	public TMP_Text subtitleStartText;

	public TMP_Text videoTimeText;

	private string subtitleStartKey;

	public SubtitleData[] subtitles;

	public SoundData[] sounds;

	public Button playButton;

	private bool isVideoClipReady;

	private Coroutine _currSubtitlesRoutine;

	private Coroutine _currSoundsRoutine;

	private Action _onPlayVideo;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		playButton.onClick.AddListener(PlayVideo);
		playButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Escape never closes this window.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		// Stopping the coroutines leaves their handles set, so they are cleared to let the next
		// PlayVideo start them again; if the sound routine was still running, audio is restored
		// here.
		StopAllCoroutines();
		if (_currSoundsRoutine != null)
		{
			RevertSoundPlay();
		}
		_currSubtitlesRoutine = null;
		_currSoundsRoutine = null;
	}

	public void PlayVideo()
	{
		if (isVideoClipReady)
		{
			playButton.gameObject.SetActive(false);
			mediaPlayerCtrl.Play();
			if (subtitles.Length > 0 && _currSubtitlesRoutine == null)
			{
				_currSubtitlesRoutine = StartCoroutine(ShowSubtitlesRoutine());
			}
			if (sounds.Length > 0 && _currSoundsRoutine == null)
			{
				_currSoundsRoutine = StartCoroutine(PlaySoundsRoutine());
			}
			if (_onPlayVideo != null)
			{
				_onPlayVideo();
				_onPlayVideo = null;
			}
		}
		// Location music is requested even when the clip is not ready yet.
		MonoSingleton<AudioManager>.Instance.PlayLocationMusic();
	}

	public void ChangeVideoClip(string videoObjectName, bool autoplay = true, Action finishCallback = null)
	{
		isVideoClipReady = false;
		if (string.IsNullOrEmpty(videoObjectName) && ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.LogError("Not find video clip " + videoObjectName);
		}
		mediaPlayerCtrl.OnReady += delegate
		{
			isVideoClipReady = true;
			// Clearing OnReady makes this handler run once, for this load only.
			mediaPlayerCtrl.OnReady = null;
			if (autoplay)
			{
				PlayVideo();
			}
		};
		if (finishCallback != null)
		{
			// The end handler runs the callback, closes the window and clears OnEnd so it fires
			// once.
			mediaPlayerCtrl.OnEnd += delegate
			{
				finishCallback();
				CloseWindow();
				mediaPlayerCtrl.OnEnd = null;
			};
		}
		mediaPlayerCtrl.Load(videoFolderPath + videoObjectName);
	}

	public void SetSubtitleStartText(string subtitleStartKey)
	{
		this.subtitleStartKey = subtitleStartKey;
	}

	public void SetSubtitles(SubtitleData[] subtitles)
	{
		this.subtitles = subtitles;
	}

	public void SetSounds(SoundData[] sounds)
	{
		this.sounds = sounds;
	}

	private IEnumerator PlaySoundsRoutine()
	{
		bool audioStoped = false;
		for (int i = 0; i < sounds.Length; i++)
		{
			SoundData sound = sounds[i];
			// Sounds starting before 0 or after the clip's duration are skipped; player positions
			// are divided by 1000 before comparing, so a seek position of 2500 passes a startTime
			// of 2.4.
			if (!(sound.startTime > (float)mediaPlayerCtrl.GetDuration() / 1000f) && !(sound.startTime < 0f))
			{
				while ((float)mediaPlayerCtrl.GetSeekPosition() / 1000f < sound.startTime)
				{
					yield return null;
				}
				// Music and ambient audio are stopped, and autoplay locked, once, at the first
				// sound played.
				if (!audioStoped)
				{
					audioStoped = true;
					MonoSingleton<AudioManager>.Instance.LockAutoplay(true);
					MonoSingleton<AudioManager>.Instance.StopMusic();
					MonoSingleton<AudioManager>.Instance.StopAmbient();
				}
				// The sound at index 1 keeps game music unmuted and plays at 0.6 with true; every
				// other index mutes game music and plays at 0.7 with false.
				switch (i)
				{
				case 1:
					MonoSingleton<AudioManager>.Instance.gameMusic.mute = false;
					MonoSingleton<AudioManager>.Instance.PlayUISoundFromResources(sound.soundClipPath, 0.6f, true);
					break;
				default:
					MonoSingleton<AudioManager>.Instance.gameMusic.mute = true;
					MonoSingleton<AudioManager>.Instance.PlayUISoundFromResources(sound.soundClipPath, 0.7f, false);
					break;
				}
			}
		}
		if (audioStoped)
		{
			audioStoped = false;
			// Once the routine has finished, audio is restored when the video ends rather than on
			// close.
			mediaPlayerCtrl.OnEnd += RevertSoundPlay;
		}
		_currSoundsRoutine = null;
	}

	private void RevertSoundPlay()
	{
		mediaPlayerCtrl.OnEnd -= RevertSoundPlay;
		MonoSingleton<AudioManager>.Instance.LockAutoplay(false);
		MonoSingleton<AudioManager>.Instance.PlayMusic();
		MonoSingleton<AudioManager>.Instance.PlayAmbient();
		MonoSingleton<AudioManager>.Instance.gameMusic.mute = false;
	}

	private IEnumerator ShowSubtitlesRoutine()
	{
		yield return null;
		for (int i = 0; i < subtitles.Length; i++)
		{
			SubtitleData subtitle = subtitles[i];
			// Entries are skipped when they start outside 0 to the duration, or end at or before
			// their start.
			if (!(subtitle.startTime > (float)mediaPlayerCtrl.GetDuration() / 1000f) && !(subtitle.startTime < 0f) && !(subtitle.endTime <= subtitle.startTime))
			{
				subtitleText.text = string.Empty;
				subtitleStartText.text = string.Empty;
				while ((float)mediaPlayerCtrl.GetSeekPosition() / 1000f < subtitle.startTime)
				{
					yield return null;
				}
				if (subtitle.needPause)
				{
					mediaPlayerCtrl.Pause();
					this.After(3f, delegate
					{
						playButton.gameObject.SetActive(true);
					});
				}
				if (subtitle.animateText)
				{
					string animatedText = GetSubtitleText(subtitle.textKey);
					float duration = (float)animatedText.Length * 0.04f;
					TextMeshProUGUI target = (TextMeshProUGUI)subtitleText;
					target.maxVisibleCharacters = 0;
					target.text = animatedText;
					Tweener myLocalTween = target.DOMaxVisibleCharacters(animatedText.Length, duration);
					myLocalTween.Play();
					// Chained to _onPlayVideo so that resuming playback finishes the typing at
					// once.
					_onPlayVideo += delegate
					{
						myLocalTween.Complete();
					};
				}
				else
				{
					subtitleText.text = GetSubtitleText(subtitle.textKey);
				}
				subtitleStartText.text = GetSubtitleText(subtitleStartKey);
				while ((float)mediaPlayerCtrl.GetSeekPosition() / 1000f < subtitle.endTime)
				{
					yield return null;
				}
				subtitleText.text = string.Empty;
				subtitleStartText.text = string.Empty;
			}
		}
		_currSubtitlesRoutine = null;
	}

	private void PauseVideo()
	{
		mediaPlayerCtrl.Pause();
		playButton.gameObject.SetActive(true);
	}

	private void ShowVideoTime()
	{
	}

	private string GetSubtitleText(string textKey)
	{
		// A non-empty key gives its Common-table text with two leading spaces; an empty or null
		// key gives an empty string.
		return (!string.IsNullOrEmpty(textKey)) ? ("  " + Language.Get(textKey, "Common")) : string.Empty;
	}
}
