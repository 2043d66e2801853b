/*
 * Builds a rainbow powerup chip. When activated for a colour id, it explodes its own slot and
 * finds each settled chip of that id in a free slot. It draws lightning to each one and finally
 * matches them all together. Destroy requests pick a random slot on the board and use that slot
 * chip's id, or refuse when that chip is missing or destroy-locked. During the sequence, targets
 * are match-locked and play a defeat animation; afterwards their lock and animation are restored.
 * Pool enter and exit keep FieldAssistant.main.allRainbows in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Engine;

namespace Match3Engine {
	public class Rainbow : ChipBehaviour {
		public SpriteRenderer Sr;
		public Sprite[] sprites;

		public float LightningBornDelay = 0.1f;
		public float LightningLifeTime = 1f;
		public Color LightningColor = Color.white;

		Chip chip;

		int _actId;
		int birth;
		
		void Awake() {
			if (!Sr) {
				Sr = GetComponentInChildren<SpriteRenderer>();
			}
			chip = GetComponent<Chip>();
			chip.lockMatch = true;
			chip.lockReplace = true;
			chip.powerup = Chip.PowerupType.Rainbow;
			birth = SessionAssistant.EventCount;
			AudioAssistant.Shot("CreateBomb", 0.5f);
			FieldAssistant.main.CacheItem(this);

			chip.DestroyChipAction += () => {
				DestroyChipFunction();
			};
		}

		void OnDestroy() {
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}

		/// <summary>
		/// Sets lockDestroy so that ordinary destruction does not apply, and queues the idle loop.
		/// </summary>
		void Start() {
			chip.lockDestroy = true;
			chip.animController.PlayQueued("IdleAnim");
		}
		
		public override Chip GetChip() {
			return chip;
		}

		void DestroyChipFunction() {
			List<SlotForChip> slots = FieldAssistant.main.allSlotsForChip;
			Chip actChip = slots[Random.Range(0, slots.Count)].GetChip();
			if (actChip != null && !actChip.lockDestroy) {
				ActivateForChips(actChip.id);
			}
			else {
				chip.destroing = false;
			}
		}

		/// <summary>
		/// Callable directly with a chosen id, which bypasses the random pick in
		/// DestroyChipFunction.
		/// </summary>
		public void ActivateForChips(int id) {
			_actId = id;
			chip.destroing = true;
			StartCoroutine(ActivateForChipsRoutine());
		}
		
		IEnumerator ActivateForChipsRoutine() {
			// A rainbow outside any slot is removed with no effect.
			if (chip.parentSlot == null) {
				Destroy(gameObject);
				yield break;
			}
			// The slot is kept before ParentRemove because it is matched together with the targets
			// at the end.
			var chipsSlot = chip.parentSlot.slot;
			matching = true;
			int sx = chipsSlot.x;
			int sy = chipsSlot.y;
			FieldAssistant.main.GetSlot(sx, sy).ProcessExplode();
			chip.ParentRemove();
			WaitForSeconds wait_sound = new WaitForSeconds(0.5f);
			// The two waits after the last bolt add up to LightningLifeTime (default 0.5 + 0.5).
			// Each bolt fades LightningLifeTime after it spawns, so the last bolt fades about when
			// matching starts.
			WaitForSeconds wait_fade = new WaitForSeconds(LightningLifeTime - 0.5f);
			WaitForSeconds wait_born = new WaitForSeconds(LightningBornDelay);

			Chip[] allChips = FieldAssistant.main.allChips.ToArray();
			Dictionary<Chip, bool> matchChips = new Dictionary<Chip, bool>();
			List<Slot> slotList = new List<Slot>();
			List<SmoothLightning> lightningList = new List<SmoothLightning>();
			foreach (Chip item in allChips) {
				// A target must have the activation id, sit in a slot with waitChip <= 0 and have
				// no block or honey there. Its original lockMatch is saved and set true, so other
				// matches cannot take it during the sequence.
				if (item.id == _actId && item.parentSlot && item.parentSlot.slot && item.parentSlot.slot.waitChip <= 0 && !item.parentSlot.slot.GetBlock() && !item.parentSlot.slot.GetHoney()) {
					slotList.Add(item.parentSlot.slot);
					matchChips.Add(item, item.lockMatch);
					item.lockMatch = true;
				}
			}

			// Sorts by unsigned angle from up, measured from the rainbow's cell, in descending
			// order. A slot directly below (180°) comes before one to the side (90°), which comes
			// before one above (0°). Left and right mirrors tie, and the int cast makes
			// differences under 1° tie.
			slotList.Sort(delegate (Slot a, Slot b) { return (int)(Vector2.Angle(Vector2.up, new Vector2(b.x - sx, b.y - sy)) - Vector2.Angle(Vector2.up, new Vector2(a.x - sx, a.y - sy))); });

			List<GameObject> defeatList = new List<GameObject>();

			Dictionary<Chip, string> prevAnims = new Dictionary<Chip, string>();

			foreach (Slot item in slotList) {
				defeatList.Add(MonoSingleton<PoolManager>.Instance.RainbowChipsDefeatEffect_Pool.GetObject().Spawn(null, transform.position).gameObject);
				// A null entry means the animation was idle, and the chip is stopped rather than
				// replayed later.
				Animation anim = item.GetChip()? item.GetChip().GetComponent<Animation>() : null;
				if (anim) {
					prevAnims.Add(item.GetChip(), !anim.isPlaying ? null : Utils.GetCurrAnimationName(anim));
					anim.Play("DefeatAnim");
				}
				SmoothLightning lightning = MonoSingleton<PoolManager>.Instance.RainbowLightning_Pool.GetObject().Spawn(null, transform, item.transform);
				if (lightning) {
					lightningList.Add(lightning);
					InvokeHelper.Invoke(() => lightning.Fade(), LightningLifeTime);
					// The delay applies only when a bolt was spawned, so missing bolts do not slow
					// the sequence.
					yield return wait_born;
				}
			}
			MonoSingleton<PoolManager>.Instance.RainbowCrushEffect_Pool.GetObject().Spawn(null, transform.position);
			SessionAssistant.logic.CollectEnergy(1, this);
			var collect = SessionAssistant.logic;
			collect.Collect(new CollectItemData() { id = 25, bornPos = transform.position, item = transform, simple = true });
			yield return wait_sound;
			yield return wait_fade;
			slotList.Add(chipsSlot);
			foreach (var item in defeatList) {
				Destroy(item);
			}
			// Locks are restored only for chips that still exist.
			foreach (KeyValuePair<Chip, bool> item in matchChips) {
				if (item.Key != null && item.Key) {
					item.Key.lockMatch = item.Value;
				}
			}
			foreach (Slot item in slotList) {
				item.ProcessMatch(true);
			}
			// Animations are restored only on chips that survived the match.
			foreach (KeyValuePair<Chip, string> item in prevAnims) {
				if (item.Key && !item.Key.IsDestroing) {
					string anim = item.Value;
					if (string.IsNullOrEmpty(anim)) {
						item.Key.GetComponent<Animation>().Stop();
					}
					else {
						item.Key.GetComponent<Animation>().Play(anim);
					}
				}
			}

			matching = false;
			Despawn();
		}

		public override void OnPoolEnter() {
			base.OnPoolEnter();
			StopAllCoroutines();
			matching = false;
			chip.animController.Stop();
			FieldAssistant.main.allRainbows.Remove(this);
		}

		/// <summary>
		/// Reapplies all three locks and the appear-then-idle animation for a reused instance.
		/// </summary>
		public override void OnPoolExit() {
			base.OnPoolExit();
			birth = SessionAssistant.EventCount;
			chip.lockMatch = true;
			chip.lockReplace = true;
			chip.lockDestroy = true;

			// PlayFadeIn
			chip.animController.Play("AppearAnim");
			chip.animController.PlayQueued("IdleAnim");

			FieldAssistant.main.allRainbows.Add(this);
		}
	}
}
