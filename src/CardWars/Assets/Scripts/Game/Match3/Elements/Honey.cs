/*
 * Honey covers a slot, locking it and turning off its gravity until the honey is broken.
 * Initialize marks the field's honey grid, hides the slot's chip, picks a random sprite and
 * applies the lock power. Each nearby match, explosion or booster calls NearCrushFunction. That
 * call removes one lock layer, or, at power zero, frees the slot, reports a collect item and
 * despawns. UpdateBorders shows an edge toward each neighbouring honey slot; it runs for every
 * entry in allOccupant after Initialize, and again, throttled, whenever the session's changes
 * counter moves.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Honey : Immovable
	{
		public SpriteRenderer Sr;
		public Slot slot;
		public Sprite[] sprites;
		public Sprite[] lockSprites;

		/// <summary>
		/// Extra hits absorbed before the honey breaks; 0 means the next hit clears it.
		/// </summary>
		protected int LockPower;
		protected int eventCountBorn;
		
		private SpriteRenderer topSr;
		private int _prevChangesId;
		private bool _updateBorders;
		private float _nextUpdateTime;

		public GameObject tBorder, bBorder, lBorder, rBorder;

		private void Awake()
		{
			if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
		}

		private void OnDestroy()
		{
			FieldAssistant.main.allOccupant.Remove(this);
		}

		public override Chip GetChip()
		{
			return slot.GetChip();
		}

		public override void Initialize()
		{
			FieldAssistant.main.field.honey[slot.x, slot.y] = 1;
			slot.gravity = false;
			slot.locked = true;
			slot.SetHoney(this);
			if (slot.GetChip()) slot.GetChip().HideChip();
			if (sprites.Length > 0) Sr.sprite = sprites[Random.Range(0, sprites.Length)];
			SetLockPower(LockPower);

			transform.localScale = Vector3.one;
			
			foreach (Honey honey in FieldAssistant.main.allOccupant)
			{
				honey.UpdateBorders();
			}
		}

		private void Update()
		{
			// The shared changes counter is polled each frame, and any difference from the last
			// seen value flags a border refresh.
			if (_prevChangesId != SessionAssistant.Instance.changes)
			{
				_prevChangesId = SessionAssistant.Instance.changes;
				_updateBorders = true;
			}

			// Throttles refreshes to at most one per 0.2 s, each run 0.1 s later, so a burst of
			// changes collapses into one call.
			if (_updateBorders && Time.time > _nextUpdateTime)
			{
				_updateBorders = false;
				_nextUpdateTime = Time.time + 0.2f;
				InvokeHelper.Invoke(UpdateBorders, 0.1f);
			}
		}
		
		/// <summary>
		/// Negative input clamps to 0. Power N shows lockSprites[N-1], e.g. power 2 shows
		/// lockSprites[1]. The top sprite is created once, four sorting orders above Sr so it draws
		/// over it.
		/// </summary>
		public void SetLockPower(int power)
		{
			LockPower = Mathf.Max(0, power);
			if (LockPower > 0)
			{
				if (topSr == null)
				{
					topSr = Utils.CreateChildSprite(transform, "TopSr", Sr.sortingOrder + 4);
				}
				topSr.sprite = lockSprites[LockPower - 1];
			}
			else if (topSr)
			{
				Destroy(topSr);
			}
		}

		public bool ProcessExplodeIn()
		{
			NearCrushFunction();
			return true;
		}

		public bool ProcessMatchNear(Chip near)
		{
			NearCrushFunction();
			return true;
		}

		public bool ProcessBooster(BoosterType booster)
		{
			return ProcessExplodeIn();
		}

		/// <summary>
		/// With power 1 the first hit drops it to 0 and plays the effect, and the second hit breaks
		/// the honey.
		/// </summary>
		private void NearCrushFunction()
		{
			if (LockPower <= 0)
			{
				MonoSingleton<PoolManager>.Instance.HoneyCrushEffect_Pool.GetObject()
					.Spawn(null, transform.position);
				slot.gravity = true;
				slot.locked = false;
				// The slot gets gravity back and is unlocked before the honey is detached, so
				// chips can fall into it again.
				FieldAssistant.main.field.honey[slot.x, slot.y] = 0;
				slot.SetHoney(null);
				FieldAssistant.main.field.honey[slot.x, slot.y] = 0;

				var logic = SessionAssistant.logic;
				var collectItem = new CollectItemData
				{
					id = 16,
					item = transform,
					bornPos = transform.position,
					prefabName = "FlyHoney"
				};

				if (logic.Collect(collectItem))
				{
					AudioAssistant.Shot("GroundCrush", 0.5f);
				}
				else
				{
					AudioAssistant.Shot("GroundCrush", 0.5f);
				}

				Despawn();
			}
			else
			{
				SetLockPower(LockPower - 1);
				MonoSingleton<PoolManager>.Instance.HoneyCrushEffect_Pool.GetObject().Spawn(null, transform.position);
			}
		}

		public void UpdateBorders()
		{
			if (!slot) return;
			
			// Each side's border is active only when the neighbour slot exists and holds honey.
			tBorder.SetActive(slot.topSlot != null && slot.topSlot.GetHoney() != null);
			bBorder.SetActive(slot.bottomSlot != null && slot.bottomSlot.GetHoney() != null);
			rBorder.SetActive(slot.rightSlot != null && slot.rightSlot.GetHoney() != null);
			lBorder.SetActive(slot.leftSlot != null && slot.leftSlot.GetHoney() != null);
		}

		/// <summary>
		/// Leaving and re-entering the pool keeps allOccupant limited to active honey.
		/// </summary>
		public override void OnPoolEnter()
		{
			FieldAssistant.main.allOccupant.Remove(this);
		}

		public override void OnPoolExit()
		{
			FieldAssistant.main.allOccupant.Add(this);
		}
	}
}
