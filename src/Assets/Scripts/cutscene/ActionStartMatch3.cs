/*
 * Starts a match-3 level and waits for it to complete. StartLevel saves the level number to
 * progress and subscribes Finish to OnMatch3Completed. It then asks SceneLoader to start the level
 * after 0.15 seconds.
 */
using System.Collections;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class ActionStartMatch3 : ActionBase
	{
		public int Level;

		public override void Start()
		{
			base.Start();
			StartLevel();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			StartLevel();
		}

		public void StartLevel()
		{
			MonoSingleton<StorageController>.Instance.Progress.Match3Level = Level;
			MonoSingleton<StorageController>.Instance.SaveAll(false, false);
			GameController.Instance.OnMatch3Completed.AddListener(Finish);
			InvokeHelper.Invoke(LevelStartRoutine());
		}

		private IEnumerator LevelStartRoutine()
		{
			yield return new WaitForSeconds(0.15f);
			MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
		}

		public override void Finish()
		{
			base.Finish();
			// Unsubscribing here keeps a later completion from calling Finish again.
			GameController.Instance.OnMatch3Completed.RemoveListener(Finish);
		}
	}
}
