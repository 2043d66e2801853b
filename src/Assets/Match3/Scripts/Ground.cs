/*
 * Builds a ground tile chip that cannot be swapped, matched or replaced but is friable, so nearby
 * matches can break it. It can carry lock layers and jewels, each drawn as a child sprite above
 * the base sprite. Destroy requests from the sibling Chip run DestroyChipFunction: it either peels
 * one lock layer or, with no locks left, collects the jewels or plays the crush sequence and
 * removes the object. Update watches the session change counter and schedules DetectBorders, so
 * the BorderedTile edges follow what the neighbouring slots hold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Match3Engine;

namespace Match3Engine {
	public class Ground : ChipBehaviour {
		public Sprite[] locksSprites;
		public Sprite[] jewelsSprites;
		public Sprite[] sprites;

		public int LockPower = 0;
		public int Jewels = 0;
		/// <summary>
		/// Receives the per-direction neighbour flags written by DetectBorders.
		/// </summary>
		BorderedTile tile;
		SpriteRenderer sr;
		SpriteRenderer midSr;
		SpriteRenderer topSr;
		
		Chip chip;

		int _prevChangesId = 0;
		bool _updateBorders = false;
		float _nextUpdateTime = 0;

		/// <summary>
		/// Runs before Initialize, which reads sr, tile and chip. They must sit on the same
		/// GameObject, or SetLockPower and DetectBorders fail.
		/// </summary>
		void Awake() {
			chip = GetComponent<Chip>();
			chip.friable = true;
			chip.lockSwap = true;
			chip.lockMatch = true;
			chip.lockReplace = true;
			FieldAssistant.main.CacheItem(this);

			sr = GetComponent<SpriteRenderer>();
			tile = GetComponent<BorderedTile>();

			chip.DestroyChipAction += () => {
				StartCoroutine(DestroyChipFunction());
			};
		}

		void OnDestroy() {
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}
		
		/// <summary>
		/// Throttle example: a change at t=1.0 schedules DetectBorders for 1.1 and blocks further
		/// runs until after 1.2. A change at 1.05 only raises the flag, and that flag is served on
		/// the first frame after 1.2.
		/// </summary>
		void Update() {
			if (_prevChangesId != SessionAssistant.Instance.changes) {
				_prevChangesId = SessionAssistant.Instance.changes;
				_updateBorders = true;
			}

			if (_updateBorders && Time.time > _nextUpdateTime) {
				_updateBorders = false;
				_nextUpdateTime = Time.time + 0.2f;
				InvokeHelper.Invoke(() => DetectBorders(), 0.1f);
			}
		}

		/// <summary>
		/// Ids beyond the sprites array keep the prefab's sprite. The lock overlay and the border
		/// state are refreshed from the current fields.
		/// </summary>
		public void Initialize() {
			if (chip.id < sprites.Length) {
				sr.sprite = sprites[chip.id];
			}
			SetLockPower(LockPower);
			DetectBorders();
		}
		
		public override Chip GetChip() {
			return chip;
		}

		/// <summary>
		/// Negative powers clamp to 0. The overlay is created lazily at sortingOrder+4, above the
		/// jewel layer at +3. Power n shows locksSprites[n-1], so the array needs an entry for
		/// every power used.
		/// </summary>
		public void SetLockPower(int power) {
			LockPower = Mathf.Max(0, power);
			if (LockPower > 0) {
				if (topSr == null) {
					topSr = Utils.CreateChildSprite(transform, "TopSr", sr.sortingOrder + 4);
				}
				topSr.sprite = locksSprites[LockPower - 1];
			}
			else {
				if (topSr) {
					Destroy(topSr);
				}
			}
		}

		/// <summary>
		/// Mirrors SetLockPower for jewels on the +3 layer. Jewel count n shows jewelsSprites[n-1].
		/// </summary>
		public void SetJewels(int count) {
			Jewels = Mathf.Max(0, count);
			if (Jewels > 0) {
				if (midSr == null) {
					midSr = Utils.CreateChildSprite(transform, "MidSr", sr.sortingOrder + 3);
				}
				midSr.sprite = jewelsSprites[Jewels - 1];
			}
			else {
				if (midSr) {
					Destroy(midSr);
				}
			}
		}

		/// <summary>
		/// With LockPower 2, the first hit drops it to 1 and resets chip.destroing, so the tile
		/// survives. The second hit drops it to 0 and clears lockDestroy, but only id 20 is crushed
		/// right away. Other ids wait for the next destroy request, which takes the first branch.
		/// </summary>
		IEnumerator DestroyChipFunction() {
			if (LockPower <= 0) {
				matching = true;
				if (Jewels > 0) {
					var collect = SessionAssistant.logic;
					// When Collect accepts the jewels, the tile is removed at once, with no crush
					// animation or sound.
					if (collect.Collect(new CollectItemData() {
						id = chip.id, item = transform, bornPos = transform.position, prefabName = "GroundCoin", upScale = 0.7f
					})) {
						matching = false;
						chip.ParentRemove();
						Destroy(gameObject);
						yield break;
					}
				}
				AudioAssistant.Shot("ChipCrush", 0.5f);
				yield return StartCoroutine(DestroyChipNowRoutine());
			}
			else {
				if (LockPower > 0) {
					SetLockPower(LockPower - 1);
				}
				// Clearing the flag lets the chip accept the next destroy request.
				chip.destroing = false;
				MonoSingleton<PoolManager>.Instance.BlockCrushEffect_Pool.GetObject().Spawn(null, transform.position);
				if (LockPower == 0) {
					chip.lockDestroy = false;
					if (chip.id == 20) {
						AudioAssistant.Shot("ChipCrush", 0.5f);
						yield return StartCoroutine(DestroyChipNowRoutine());
					}
				}
			}
		}

		/// <summary>
		/// Clears the jewels first so their overlay is not left behind. If a crush-effect pool
		/// exists for this id, the effect is held for one second before it is despawned.
		/// </summary>
		IEnumerator DestroyChipNowRoutine() {
			chip.animController.Play("DestroyAnim");
			SetJewels(0);
			if (chip.id < MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools.Count) {
				var effect = MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[chip.id].GetObject().Spawn(null, transform.position);
				yield return new WaitForSeconds(1f);
				effect.Despawn();
			}
			yield return new WaitForSeconds(0.1f);
			matching = false;
			// Frees the slot before waiting for the animation, so the board can refill while the
			// tile is still fading out.
			chip.ParentRemove();
			WaitWhile wait_anim = new WaitWhile(() => chip.animController.isPlaying);
			yield return wait_anim;
			Destroy(gameObject);
		}
		
		/// <summary>
		/// Does nothing until the chip sits in a slot. For each offset in Utils.DirMap, the Env
		/// entry is true when the neighbour slot is missing or empty. It is also true when the
		/// neighbour chip is not id 12 and has no Soil shell. Otherwise the entry is false.
		/// </summary>
		void DetectBorders() {
			if (!chip || !chip.parentSlot) {
				return;
			}
			Slot root = chip.parentSlot.slot;
			foreach (KeyValuePair<int, int[]> key in Utils.DirMap) {
				int[] value = key.Value;
				Slot slot = FieldAssistant.main.GetSlot(root.x + value[0], root.y + value[1]);
				if (slot != null && slot.GetChip() != null) {
					tile.Env[key.Key] = (slot.GetChip().id != 12 && (slot.GetChip().shell == null || !(slot.GetChip().shell is Soil)));
				}
				else {
					tile.Env[key.Key] = true;
				}
			}
			tile.UpdateState();
		}
	}
}
