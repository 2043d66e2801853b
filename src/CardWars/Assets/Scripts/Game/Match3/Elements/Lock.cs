/*
 * Lock pins the chip in its slot. When power is above 0, Initialize saves the slot's gravity and
 * the chip's four lock flags, then disables gravity, sets all four flags and reshades. A match or
 * explosion in the slot, a booster, or a nearby match on a friable chip runs TryDestroyFunction.
 * Each such run lowers power, mirrors it into the lockchip grid and spawns an effect. At zero it
 * reports a collect item typed by the starting power, restores the saved values, reshades and
 * destroys itself. Initialize must run first, since the saved defaults and _lockType come from it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class Lock : ChipBehaviour
	{
		public Slot slot;
		public int power;
		public Sprite[] sprites;

		/// <summary>
		/// One sprite per level, so power N shows sprites[N-1].
		/// </summary>
		public int MaxPower => sprites.Length;
		
		/// <summary>
		/// Values in place before locking, written back when the lock breaks.
		/// </summary>
		protected bool _defSlotGravity;
		protected bool _defChipLockSwap;
		protected bool _defChipLockDestroy;
		protected bool _defChipLockGravity;
		protected bool _defChipLockReplace;
		
		private SpriteRenderer _sr;
		/// <summary>
		/// Fixed from the starting power, so the collect id reflects the original level even after
		/// hits.
		/// </summary>
		private Constants.ChipType _lockType;

		private void Awake()
		{
			_sr = GetComponent<SpriteRenderer>();
			FieldAssistant.main.CacheItem(this);
		}
		
		private void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override Chip GetChip()
		{
			return slot.GetChip();
		}

		public void Initialize()
		{
			if (power > 0)
			{
				_sr.sprite = sprites[power - 1];
				_defSlotGravity = slot.gravity;

				slot.gravity = false;
				var chip = GetChip();

				_defChipLockSwap = chip.lockSwap;
				_defChipLockDestroy = chip.lockDestroy;
				_defChipLockGravity = chip.lockGravity;
				_defChipLockReplace = chip.lockReplace;
				chip.lockSwap = chip.lockDestroy = chip.lockGravity = chip.lockReplace = true;
				SlotGravity.Reshading();
			}

			// GetLockType accepts only 1 or 2 and throws for any other power.
			_lockType = GetLockType(power);
		}

		public void SetLockPower(int power)
		{
			this.power = Mathf.Max(0, power);
			if (this.power > 0)
			{
				_sr.sprite = sprites[this.power - 1];
			}
		}

		public bool ProcessMatchIn()
		{
			StartCoroutine(TryDestroyFunction());
			return true;
		}

		public bool ProcessExplodeIn()
		{
			StartCoroutine(TryDestroyFunction());
			return true;
		}

		public bool ProcessMatchNear(Chip near)
		{
			if (GetChip() && GetChip().friable)
			{
				StartCoroutine(TryDestroyFunction());
				return true;
			}

			return false;
		}

		public bool ProcessBooster(BoosterType booster)
		{
			return ProcessExplodeIn();
		}

		private IEnumerator TryDestroyFunction()
		{
			if (power > 0)
			{
				SetLockPower(power - 1);
				AudioAssistant.Shot("SpineCrush", 0.8f);
			}
			// The grid entry tracks the remaining power after this hit.
			FieldAssistant.main.field.lockchip[slot.x, slot.y] = power;

			MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn(null, transform.position);

			// Power 2 drops to 1 and stops here; the next hit brings it to 0 and goes on to
			// collect and unlock.
			if (power > 0) yield break;
			
			if (power == 0)
			{
				var logic = SessionAssistant.logic;
				var collectItem = new CollectItemData
				{
					id = (int) _lockType,
					item = transform,
					bornPos = transform.position,
					prefabName = GetLockLevelPrefab(_lockType),
					upScale = 0.7f
				};

				if (logic.Collect(collectItem))
				{
					AudioAssistant.Shot("SpineCrush", 0.8f);
				}
				else
				{
					AudioAssistant.Shot("ChipCrush", 0.5f);
				}
				
				// Restoring the saved flags and gravity lets the freed chip swap, fall and be
				// destroyed as it did before the lock.
				slot.gravity = _defSlotGravity;
				var chipInLock = GetChip();
				
				chipInLock.lockSwap = _defChipLockSwap;
				chipInLock.lockDestroy = _defChipLockDestroy;
				chipInLock.lockGravity = _defChipLockGravity;
				chipInLock.lockReplace = _defChipLockReplace;
				
				SlotGravity.Reshading();
					
				Destroy(gameObject);
			}
			else
			{
				AudioAssistant.Shot("ChipCrush", 0.5f);
			}
		}

		private Constants.ChipType GetLockType(int level)
		{
			Constants.ChipType lockType;
			if (level == 1)
			{
				lockType = Constants.ChipType.OneLevelLock;
			}
			else if (level == 2)
			{
				lockType = Constants.ChipType.TwoLevelLock;
			}
			else
			{
				throw new ArgumentOutOfRangeException("Lock type index must be 1 or 2");
			}

			return lockType;
		}

		/// <summary>
		/// OneLevelLock maps to an empty prefab name and TwoLevelLock to "Lock".
		/// </summary>
		private string GetLockLevelPrefab(Constants.ChipType lockType)
		{
			string res;
			switch (lockType)
			{
				case Constants.ChipType.OneLevelLock:
					res = string.Empty;
					break;
				case Constants.ChipType.TwoLevelLock:
					res = "Lock";
					break;
				default:
					throw new ArgumentOutOfRangeException("Lock type must be OneLevelLock or TwoLevelLock");
			}

			return res;
		}
	}
}
