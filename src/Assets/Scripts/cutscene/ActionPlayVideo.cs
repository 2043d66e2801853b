/*
 * Plays a named clip in a fullscreen video window, with optional start text, subtitles and sounds.
 * Start skips straight to Finish when GameController reports the clip need not be shown. Otherwise
 * it configures and opens the window and hands Finish to ChangeVideoClip as the end-of-clip
 * callback. Finish marks the clip watched and lets Achievements process queued popups, whether the
 * clip played or was skipped.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionPlayVideo : ActionBase
	{
		public string videoObjectName;
		public bool autoplay = true;
		public string videoWindowName;
		public string subtitleStartText;

		public SubtitleData[] subtitles;

		public SoundData[] sounds;
		private UIFullscreenVideoWindow _videoWindow;

		public override void Start()
		{
			base.Start();
			if (MonoSingleton<GameController>.Instance.IsNeedShowVideo(videoObjectName) == false)
			{
				Finish();
				return;
			}
			if (string.IsNullOrEmpty(videoWindowName))
			{
				// An empty or missing window name falls back to the default window.
				videoWindowName = "FullscreenVideo";
			}

			_videoWindow = UIMainController.Instance.GetWindow<UIFullscreenVideoWindow>(videoWindowName);

			if (!string.IsNullOrEmpty(subtitleStartText))
			{
				_videoWindow.SetSubtitleStartText(subtitleStartText);
			}
			if (subtitles.Length != 0)
			{
				_videoWindow.SetSubtitles(subtitles);
			}
			if (sounds.Length > 0)
			{
				_videoWindow.SetSounds(sounds);
			}

			_videoWindow.OpenWindow();
			// With DoNotWaitForFinish the clip starts with no callback and the action ends at
			// once, so the cutscene goes on while the video plays.
			if (DoNotWaitForFinish)
			{
				_videoWindow.ChangeVideoClip(videoObjectName, autoplay, null);
				Finish();
			}
			else
			{
				_videoWindow.ChangeVideoClip(videoObjectName, autoplay, Finish);

			}
		}

		public override void Finish()
		{
			base.Finish();
			MonoSingleton<GameController>.Instance.VideoWatched(videoObjectName);
			MonoSingleton<Achievements>.Instance.ProcessPopupsQueue();
		}

		public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			var name = string.Empty;
			var value = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType != XmlNodeType.Element)
					{
						continue;
					}
					name = subtree.Name;
					subtree.Read();
					value = subtree.Value;
					Debug.LogError(name);
					switch (name)
					{
						case "videoobjectname":
							videoObjectName = value;
							break;
						case "videowindowname":
							videoWindowName = value;
							break;
						// This element is recognised but stores nothing. Names not listed are
						// skipped silently.
						case "subtitlesdata":
							break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = Convert.ToBoolean(value);
							break;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", new object[] {name, value});
			}
			return false;
		}
	}
}
