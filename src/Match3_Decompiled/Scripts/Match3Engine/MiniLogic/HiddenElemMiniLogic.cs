/*
 * Uncovers and collects gnomes hidden under jelly. While the level and session are playing, each
 * frame checks whether the jelly count has changed; if it has, every cached gnome's cell rectangle
 * is scanned and any gnome with no jelly left is crushed and passed to the session's collect
 * logic. Once the collected count reaches the needed count, play stops, the code waits until no
 * gnome remains cached, and then the session logic checks for completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class HiddenElemMiniLogic : LevelMiniLogic
	{
		/// <summary>
		/// Jelly count from the last scan; gnome areas are rescanned only when the current count
		/// differs, so most frames skip the nested loops.
		/// </summary>
		private int _prevJelliesCount;

		private int _collectedCount;

		private int _needCount;

		protected int _prevMovesCount = -1;

		public override bool IsComplete => !FieldAssistant.main.HasCachedItems(typeof(Gnome));

		public int CollectedCount => _collectedCount;

		public int NeedCollectCount => _needCount;

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			if (FieldAssistant.main.HasCachedItems(typeof(Gnome)))
			{
				// The target is the number of gnomes cached when the level starts; three cached
				// gnomes give a target of 3.
				_needCount = FieldAssistant.main.GetCachedItems(typeof(Gnome)).Count;
				_collectedCount = 0;
				_prevJelliesCount = 0;
			}
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_prevMovesCount = -1;
			_prevJelliesCount = 0;
			_collectedCount = 0;
			_needCount = 0;
		}

		protected void Update()
		{
			if (!IsPlaying || !SessionAssistant.IsPlaying)
			{
				return;
			}
			// The move count is recorded every playing frame, before either the finish or the scan
			// branch runs.
			_prevMovesCount = SessionAssistant.MovesCount;
			if (_collectedCount >= _needCount)
			{
				StartCoroutine(FinishRoutine());
				return;
			}
			int cachedItemsCount = FieldAssistant.main.GetCachedItemsCount(typeof(Jelly));
			if (cachedItemsCount == _prevJelliesCount)
			{
				return;
			}
			_prevJelliesCount = cachedItemsCount;
			// Copied to an array because CollectGnome removes gnomes from the cached collection
			// while this loop runs.
			MonoBehaviour[] array = FieldAssistant.main.GetCachedItems(typeof(Gnome)).ToArray();
			foreach (MonoBehaviour item in array)
			{
				Gnome gnome = (Gnome)item;
				bool flag = false;
				// Both bounds are inclusive; a gnome with x from 2 to 3 and y from 4 to 4 checks
				// cells (2,4) and (3,4), and any jelly found keeps it hidden.
				for (int j = gnome.startX; j <= gnome.endX; j++)
				{
					for (int k = gnome.startY; k <= gnome.endY; k++)
					{
						if ((bool)FieldAssistant.main.GetJelly(j, k))
						{
							flag = true;
							break;
						}
					}
					if (flag)
					{
						break;
					}
				}
				if (!flag)
				{
					gnome.Crush(false);
					CollectGnome(gnome);
				}
			}
		}

		private void CollectGnome(Gnome gnome)
		{
			if (!(gnome == null))
			{
				FieldAssistant.main.RemoveCachedItem(gnome);
				CollectLevelLogic logic = SessionAssistant.logic;
				CollectItemData collectItemData = new CollectItemData();
				collectItemData.id = 11;
				collectItemData.item = gnome.transform;
				collectItemData.bornPos = gnome.transform.position;
				// Gnome sizes 1, 2 and 3 give 0.24, 0.16 and 0.13; any other size gives 0.48.
				collectItemData.upScale = ((gnome.size != 1) ? ((gnome.size != 2) ? ((gnome.size != 3) ? 0.48f : 0.13f) : 0.16f) : 0.24f);
				// If the collect logic does not accept the item, only the Gnome component is
				// destroyed, not its GameObject.
				if (!logic.Collect(collectItemData))
				{
					Object.Destroy(gnome);
				}
			}
		}

		private IEnumerator FinishRoutine()
		{
			// Play is cleared before the first wait, so the remaining steps run only after
			// IsComplete turns true.
			_playing = false;
			while (!IsComplete)
			{
				yield return 0;
			}
			SessionAssistant.logic.CheckComplete();
		}
	}
}
