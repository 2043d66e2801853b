/*
 * Area bomb whose reach comes from Radius. On destruction it plays its animation, effects and
 * sound, explodes its own slot and leaves it. It then schedules an explosion on each slot listed
 * in explosionMap for its radius, with a delay that grows with distance, and sends its energy to
 * collection. Pool hooks restore the original radius and energy and keep
 * FieldAssistant.main.allBombs in sync.
 */
using UnityEngine;
using System.Collections;

namespace Match3Engine
{
	public class Bomb : BombBase
	{
		
		public SpriteRenderer Sr;

		public Sprite[] locksSprites;

		private int initRadius;

		[Range(0, 3)]
		public int Radius;

		public Sprite[] sprites;

		/// <summary>
		/// Rows are indexed by Radius and hold (dx, dy) offsets from the bomb's slot. Row 0 is the
		/// four orthogonal neighbours, and each larger row repeats the previous one and adds
		/// further offsets.
		/// </summary>
		internal static int[][,] explosionMap = 
		{
			new[,] { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 } },
			new[,] { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 }, { -1, -1 }, { 1, -1 }, { -1, 1 }, { 1, 1 }, { -1, -2 }, { 0, -2 }, { 1, -2 }, { 2, -1 }, { 2, 0 }, { 2, 1 }, { 1, 2 }, { 0, 2 }, { -1, 2 }, { -2, 1 }, { -2, 0 }, { -2, -1 } },
			new[,] { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 }, { -1, -1 }, { 1, -1 }, { -1, 1 }, { 1, 1 }, { -1, -2 }, { 0, -2 }, { 1, -2 }, { 2, -1 }, { 2, 0 }, { 2, 1 }, { 1, 2 }, { 0, 2 }, { -1, 2 }, { -2, 1 }, { -2, 0 }, { -2, -1 }, { -2, -2 }, { 2, -2 }, { 2, 2 }, { -2, 2 }, { -1, -3 }, { 0, -3 }, { 1, -3 }, { 3, -1 }, { 3, 0 }, { 3, 1 }, { 1, 3 }, { 0, 3 }, { -1, 3 }, { -3, 1 }, { -3, 0 }, { -3, -1 } },
			new[,] { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 }, { -1, -1 }, { 1, -1 }, { -1, 1 }, { 1, 1 }, { -1, -2 }, { 0, -2 }, { 1, -2 }, { 2, -1 }, { 2, 0 }, { 2, 1 }, { 1, 2 }, { 0, 2 }, { -1, 2 }, { -2, 1 }, { -2, 0 }, { -2, -1 }, { -2, -2 }, { 2, -2 }, { 2, 2 }, { -2, 2 }, { -1, -3 }, { 0, -3 }, { 1, -3 }, { 3, -1 }, { 3, 0 }, { 3, 1 }, { 1, 3 }, { 0, 3 }, { -1, 3 }, { -3, 1 }, { -3, 0 }, { -3, -1 }, { -3, -2 }, { -3, -3 }, { -2, -3 }, { 2, -3 }, { 3, -3 }, { 3, -2 }, { 3, 2 }, { 3, 3 }, { 2, 3 }, { -2, 3 }, { -3, 3 }, { -3, 2 }, { -2, -4 }, { -1, -4 }, { 0, -4 }, { 1, -4 }, { 2, -4 }, { 4, -2 }, { 4, -1 }, { 4, 0 }, { 4, 1 }, { 4, 2 }, { 2, 4 }, { 1, 4 }, { 0, 4 }, { -1, 4 }, { -2, 4 }, { -4, 2 }, { -4, 1 }, { -4, 0 }, { -4, -1 }, { -4, -2 } }
		};

		#region MonoBehaviours
		
		void Awake()
		{
			if (!Sr)
				Sr = GetComponentInChildren<SpriteRenderer>();
			chip = GetComponent<Chip>();
			chip.powerup = Chip.PowerupType.Bomb;

			// Clamping keeps Radius a valid row of explosionMap; initRadius restores it when the
			// bomb returns to the pool.
			Radius = Mathf.Clamp(Radius, 0, 3);
			initRadius = Radius;
			
			initEnergy = Energy;
			if (chip) {
				chip.DestroyChipAction += () => StartCoroutine(DestroyChipFunction());
			}
		}

		#endregion

		#region Functions
		
		protected override IEnumerator DestroyChipFunction()
		{
			// A bomb spawned during the current event refuses destruction, because birth is
			// stamped on pool exit. This return sits outside the try, so that bomb is not
			// despawned.
			if (birth == SessionAssistant.EventCount)
			{
				chip.destroing = false;
				yield break;
			}

			// The finally block resets matching and despawns on every exit inside the try,
			// including the missing-slot return.
			try
			{
				matching = true;

				var anim = GetComponent<Animation>();
				anim.Play("DestroyAnim");

				yield return new WaitForSeconds(0.1f);

				// If the pool list has no entry for this radius, both the crush effect and the
				// delayed blot effect are skipped.
				if (Radius < PoolManager.Instance.BombCrushEffect_Pools.Count)
				{
					PoolManager.Instance.BombCrushEffect_Pools[Radius].GetObject().Spawn(null,transform.position);
					InvokeHelper.Invoke(DoBlotEffect, 0.2f);
				}

				AudioAssistant.Shot(Constants.BombCrushSounds[Mathf.Min(5, Radius)], 0.5f);
			
				if (chip.parentSlot == null)
				{
					Debug.LogError("[Bomb.DestroyChipFunction] Bomb not in slot");
					matching = false;
					chip.destroing = false;
					yield break;
				}

				int sx = chip.parentSlot.slot.x;
				int sy = chip.parentSlot.slot.y;
	
				FieldAssistant.main.GetSlot(sx, sy).ProcessExplode();
			
				chip.ParentRemove();

				AnimationAssistant.main.Explode(transform.position, (1 + Radius) * 2, 30, 0.4f);

				int[,] map = explosionMap[Radius];
				for (int i = 0; i < map.GetLength(0); i++)
				{
					// Null slots are skipped.
					var slot = FieldAssistant.main.GetSlot(sx + map[i, 0], sy + map[i, 1]);
					if(slot != null)
					{
						// Delay grows with distance and shrinks as the radius grows. At Radius 1,
						// offset (0, 1) fires after 1 / 2 * 0.25 = 0.125 s, and (2, 1) after about
						// 2.24 / 2 * 0.25 ≈ 0.28 s.
						float distance = Mathf.Sqrt(Mathf.Pow(sx - slot.x, 2) + Mathf.Pow(sy - slot.y, 2));
						float delay = distance / (Radius + 1) * 0.25f;
						InvokeHelper.Invoke(slot.ProcessExplode, delay);
					}
				}

				var pickpart = SessionAssistant.logic.Collect(new CollectItemData
				{
					id = 21 + Radius,
					item = transform,
					bornPos = transform.position,
					prefabName = "FlyEnergy"
				});

				SessionAssistant.logic.CollectEnergy(Energy,this);

				yield return new WaitForSeconds(0.5f);
				}
			finally
			{
				matching = false;
				Despawn();
			}
		}

		public override void OnPoolEnter()
		{
			base.OnPoolEnter();

			StopAllCoroutines();

			matching = false;
			
			Radius = initRadius;
			Energy = initEnergy;

			chip.animController.Stop();

			FieldAssistant.main.allBombs.Remove(this);
		}

		public override void OnPoolExit()
		{
			base.OnPoolExit();

			birth = SessionAssistant.EventCount;

			chip.animController.Play("AppearAnim");
			chip.animController.PlayQueued("IdleAnim");

			chip.lockMatch = true;
			chip.lockReplace = true;

			FieldAssistant.main.allBombs.Add(this);
		}
		
		/// <summary>
		/// Reads Radius when the invoke fires, 0.2 s after the crush effect spawns.
		/// </summary>
		private void DoBlotEffect()
		{
			PoolManager.Instance.BombBlotEffect_Pools[Radius].GetObject()
				.Spawn(null,transform.position);
		}
		#endregion
	}
}
