/*
 * Locked chip that grants extra moves when destroyed. Its destroy routine plays the animation and
 * sound, applies ExtraMoves of MovesCount after 0.1 s, leaves its slot, waits for the animation to
 * finish and despawns. It registers in the FieldAssistant cache on Awake and on pool exit, and
 * unregisters on pool entry and OnDestroy.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class Cap : ChipBehaviour
	{
		public SpriteRenderer Sr;

		public int LockPower;

		public int MovesCount;

		public Sprite[] sprites;
		
		private Chip chip;

		#region MonoBehaviours

		void Awake()
		{
			if (!Sr)
				Sr = GetComponentInChildren<SpriteRenderer>();
			chip = GetComponent<Chip>();
			chip.chipType = "FM";
			chip.lockMatch = true;
			chip.lockSwap = true;
			chip.lockReplace = true;
			chip.friable = true;
			chip.bonus = Chip.BonusType.Bonus;

			FieldAssistant.main.CacheItem(this);
			
			chip.DestroyChipAction += () => StartCoroutine(DestroyChipFunction());
		}

		void OnDestroy()
		{
			matching = false;

			FieldAssistant.main.RemoveCachedItem(this);
		}

		#endregion

		#region Overrides

		public override Chip GetChip()
		{
			return chip;
		}

		#endregion

		#region Functions

		public void Initialize()
		{
			// Sprites are 1-based by MovesCount, so 3 moves shows sprites[2]; a count outside the
			// array leaves the sprite unchanged.
			if (MovesCount - 1 >= 0 && MovesCount - 1 < sprites.Length)
			{
				Sr.sprite = sprites[MovesCount - 1];
			}
		}
		
		IEnumerator DestroyChipFunction()
		{
			// A cap with lockDestroy set cancels the request and stays on the field.
			if (chip.lockDestroy)
			{
				chip.destroing = false;
				yield break;
			}
			matching = true;
			chip.animController.Play("DestroyAnim");

			AudioAssistant.Shot("ChipCrush");

			yield return new WaitForSeconds(0.1f);
			SessionAssistant.logic.ApplyGoods(new ExtraMoves
			{
				Count = MovesCount
			});
			matching = false;

			chip.ParentRemove();
			var wait_anim = new WaitWhile(() => chip.animController.isPlaying);

			yield return wait_anim;

			Despawn();
		}

		public override void OnPoolEnter()
		{
			base.OnPoolEnter();

			matching = false;

			chip.animController.Stop();

			StopAllCoroutines();
			
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override void OnPoolExit()
		{
			base.OnPoolExit();

			chip.lockMatch = true;
			chip.lockSwap = true;
			chip.lockReplace = true;
			chip.friable = true;
			chip.bonus = Chip.BonusType.None;

			FieldAssistant.main.CacheItem(this);
		}

		#endregion
	}
}
