/*
 * Plays a named clip from a named container when an audio manager exists, then finishes
 * immediately either way.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class ActionAudioClip : ActionBase
	{
		public string containerName;

		public string clipName;

		public override void Start()
		{
			base.Start();
			if (MonoSingleton<AudioManager>.HasInstance)
			{
				MonoSingleton<AudioManager>.Instance.PlayACSound(this.containerName, this.clipName);
			}
			this.Finish();
		}
	}
}
