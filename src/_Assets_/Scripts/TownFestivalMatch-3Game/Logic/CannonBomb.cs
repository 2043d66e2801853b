/*
 * Cannon chip that clears every tile of one color. Applying it to a slot with a standard tile can
 * cost a move, starts its own destruction and fires a ball at each slot holding that tile's id;
 * the cannon booster hits each slot on impact. If it is destroyed without ever being applied, it
 * waits a frame and applies itself without a move cost. The target is the first chip of the
 * largest simple-chip group on the field. Pool hooks clear the target and keep allCannonBombs in
 * sync.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Match3Engine
{
	public class CannonBomb : ChipBehaviour, IBoostApplierChip
	{
		#region PrivateFields

		private Chip _chip;

		/// <summary>
		/// Set by ApplyBoostOnSlot; while it is non-null the automatic boost is skipped. It is
		/// cleared on every pool entry and exit.
		/// </summary>
		private Chip _lastBoostTarget;

		[SerializeField]
		private SkeletonAnimation _bombSkeleton;

		#endregion

		#region MonoBehaviour

		private void Awake()
		{
			_chip = GetComponent<Chip>();
			_chip.chipType = "CannonBomb";
			
			FieldAssistant.main.CacheItem(this);
			_chip.DestroyChipAction += () => { StartCoroutine(DestroyChipFunction()); };
		}

		private void OnDestroy()
		{
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}

		#endregion

		#region Overrides

		public override Chip GetChip()
		{
			return _chip;
		}

		#endregion

		#region MainLogicMethods

		private IEnumerator DestroyChipFunction()
		{
			if (_chip.lockDestroy)
			{
				_chip.destroing = false;
				yield break;
			}

			matching = true;

			yield return StartCoroutine(DestroyChipNowRoutine());
		}

		private IEnumerator DestroyChipNowRoutine()
		{
			if (Achievements.Instance != null)
			{
				Achievements.Instance.TrackExplodeBomb(this);
			}
			
			yield return StartCoroutine(AutoBoostRoutine());
			
			_chip.ParentRemove();

			Despawn();
		}

		public override void OnPoolEnter()
		{
			_lastBoostTarget = null;
			transform.localScale = Vector3.one;

			base.OnPoolEnter();

			matching = false;

			_chip.animController.Stop();

			FieldAssistant.main.allCannonBombs.Remove(this);
		}

		public override void OnPoolExit()
		{
			_lastBoostTarget = null;

			base.OnPoolExit();
			
			_chip.ResetChipTransform();

			_chip.animController.Play("FadeInAnim");

			FieldAssistant.main.allCannonBombs.Add(this);

			_bombSkeleton.AnimationState.SetAnimation(0, "normal", true);
		}

		#endregion

		#region IBoostApplierChip

		public BoosterType GetConnectedBooster()
		{
			return BoosterType.CannonBomb;
		}

		/// <summary>
		/// Selection switches the skeleton to a looping "broken" animation; cancelling restores
		/// "normal" and restarts the hint.
		/// </summary>
		public void HandleSelection()
		{
			_bombSkeleton.AnimationState.SetAnimation(0, "broken", true);
		}

		public void HandleCancelSelection()
		{
			var sessionAssistant = SessionAssistant.Instance;
			sessionAssistant.RestartHint();
			_bombSkeleton.AnimationState.SetAnimation(0, "normal", true);
		}

		/// <summary>
		/// Returns false and changes nothing for an empty slot or a non-standard tile.
		/// needWasteMove is false for the automatic boost, so that path costs no move.
		/// </summary>
		public bool ApplyBoostOnSlot(Slot slot, bool needWasteMove = true)
		{
			var chip = slot.GetChip();
			if (chip == null || !Utils.IsStandardTile(chip.id))
			{
				return false;
			}

			if (needWasteMove)
			{
				SessionAssistant.MovesCount--;
			}
			
			_lastBoostTarget = chip;

			_chip.ProcessExplodeIn();

			PerformBoost(chip);

			GetChip().parentSlot.slot.ProcessExplode();
			return true;
		}

		private void TryPerformAutoBoost()
		{
			if (_lastBoostTarget != null)
			{
				return;
			}
			
			var sameChips = FieldAssistant.main.GetMostCountSimpleChipsGroup();
			if (sameChips == null || !sameChips.Any())
			{
				return;
			}

			var firstChip = sameChips.First().GetChip();
			if (!firstChip)
			{
				return;
			}
			
			var slot = firstChip.parentSlot.slot;
			if (!slot)
			{
				return;
			}
			
			ApplyBoostOnSlot(slot, false);
		}

		private IEnumerator AutoBoostRoutine()
		{
			// The target is chosen one frame after destruction starts, before the chip leaves its
			// slot.
			yield return null;
			TryPerformAutoBoost();
		}

		private void PerformBoost(Chip chip)
		{
			AudioAssistant.Shot("CannonApply");

			var firstBall = PoolManager.Instance
				.CannonBombBallUse_Pool.GetObject()
				.Spawn(null, transform.position);
			
			var slots = FieldAssistant.main.GetOneColorChipSlots(chip.id);
			foreach (var s in slots)
			{
				// The per-slot coroutines run on SessionAssistant, so they keep running after this
				// chip despawns.
				SessionAssistant.Instance.StartCoroutine(DoActionForSlot(s));
			}
		}

		/// <summary>
		/// The target chip is read at launch, so the color and the powerupCombo change apply to the
		/// chip that held the slot then.
		/// </summary>
		private IEnumerator DoActionForSlot(Slot slot)
		{
			var chip = slot.GetChip();
			var ball = PoolManager.Instance
				.CannonBombBall_Pool.GetObject()
				.Spawn(null, transform.position) as ParticleEffectBase;
			var childPs = ball.transform.GetChild(0).GetComponent<ParticleSystem>();

			RecolorParticles(chip, childPs);

			var seq = AnimationAssistant.main.CannonBombBallsFlySet.Apply(
				ball.transform,
				new LocalTweenSet.Args
				{
					TargetPos = slot.transform.position
				});

			// Keeps the session animating for the whole flight.
			SessionAssistant.AnimateForSeconds(seq.Duration());
			yield return seq.WaitForCompletion();

			chip.powerupCombo = false;
			slot.ProcessBooster(GetConnectedBooster(), true);

			PoolManager.Instance.CannonBombBallHit_Pool.GetObject()
				.Spawn(null, slot.transform.position);

			ball.Despawn();
		}

		private static void RecolorParticles(Chip chip, ParticleSystem ps)
		{
			var childPsMainModule = ps.main;
			// Tile ids pick a color by their last digit, so id 13 uses tileColors[3]; the
			// particle's original alpha is kept.
			var color = ResourceManager.GetGameSettings().tileColors[chip.id % 10];
			color.a = childPsMainModule.startColor.color.a;
			childPsMainModule.startColor = new ParticleSystem.MinMaxGradient(color);
		}

		#endregion
	}
}
