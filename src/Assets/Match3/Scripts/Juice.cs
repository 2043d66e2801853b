/*
 * Builds a collectible bonus chip that refuses destruction, matching and replacement. Update polls
 * for the moment it settles on a slot that has a collector, then starts CollectChipFunction. That
 * coroutine hands the chip to the session logic and despawns it on success. Pool enter and exit
 * reset its state and keep FieldAssistant.main.allJuices in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;

namespace Match3Engine {
	public class Juice : ChipBehaviour {
		public SpriteRenderer Sr;
		public Sprite[] sprites;

		Chip chip;

		/// <summary>
		/// Stays set from the first collection attempt until the object returns to the pool, so
		/// Update starts CollectChipFunction only once per spawn.
		/// </summary>
		bool _doubleCollectBlock = false;

		void Awake() {
			if (!Sr) {
				Sr = GetComponentInChildren<SpriteRenderer>();
			}
			chip = GetComponent<Chip>();
			chip.lockDestroy = true;
			chip.lockMatch = true;
			chip.lockReplace = true;
			chip.chipType = "Juice";
			chip.bonus = Chip.BonusType.Bonus;
			FieldAssistant.main.CacheItem(this);

			chip.DestroyChipAction += () => {
				// Only resets destroing, so destroy requests leave the juice in place.
				DestroyChipFunction();
			};
		}

		void OnDestroy() {
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}
		
		/// <summary>
		/// Requires all of the following: an exact position match with the slot, no swap animation,
		/// a collector on the slot, gravity allowed and no earlier attempt.
		/// </summary>
		void Update() {
			if (chip.parentSlot && transform.position == chip.parentSlot.transform.position 
				&& !chip.swappingAnim && chip.parentSlot.slot && chip.parentSlot.slot.GetCollector()
				&& SessionAssistant.Instance.CanIGravity() && !_doubleCollectBlock) {

				StartCoroutine(CollectChipFunction());
			}
		}
		
		public override Chip GetChip() {
			return chip;
		}

		public void DestroyChipFunction() {
			chip.destroing = false;
		}

		IEnumerator CollectChipFunction() {
			matching = true;
			// The toggle always flips false to true here, because Update starts this coroutine
			// only while the flag is false.
			_doubleCollectBlock = !_doubleCollectBlock;
			yield return new WaitForSeconds(0.1f);

			var collect = SessionAssistant.logic;
			if (collect.Collect(new CollectItemData() { id = chip.id, item = transform, bornPos = transform.position, upScale = 0.7f })) {
				matching = false;
				chip.ParentRemove();
				Despawn();
				yield break;
			}
			AudioAssistant.Shot("JamBottom", 0.5f);
			if (ResourceManager.GetGeneralSettings().DebugMode) {
				Debug.Log("<color=red>Error - Not Collect Juice!</color>");
			}
			// After a failed Collect the block stays set, so no retry happens until OnPoolEnter
			// clears it.
			matching = false;
		}

		public override void OnPoolEnter() {
			base.OnPoolEnter();

			matching = false;
			_doubleCollectBlock = false;
			chip.animController.Stop();
			StopAllCoroutines();
			FieldAssistant.main.allJuices.Remove(this);
		}

		/// <summary>
		/// Reapplies the lock flags for the reused instance and sets bonus to None.
		/// </summary>
		public override void OnPoolExit() {
			base.OnPoolExit();
			chip.lockDestroy = true;
			chip.lockMatch = true;
			chip.lockReplace = true;
			chip.bonus = Chip.BonusType.None;

			// PlayFadeIn
			chip.animController.Play("FadeInAnim");

			FieldAssistant.main.allJuices.Add(this);
		}
	}
}
