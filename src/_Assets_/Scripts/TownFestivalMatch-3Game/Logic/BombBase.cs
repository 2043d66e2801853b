/*
 * Shared base for bomb chips, holding energy, explode type and combo-hint state. The destroy
 * routine keeps SessionAssistant's animate counter raised while it runs. It either builds a combo
 * from other bombs on the path FindWayForPowerup returns, or explodes alone through BoostManager,
 * then removes the chip, collects its energy and despawns. A bomb absorbed into another's combo
 * skips its own explosion and is despawned. Pool hooks reset state and keep
 * FieldAssistant.main.allBombs in sync.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine
{
	public abstract class BombBase : ChipBehaviour
	{
		protected Chip chip;
		public int ExplodeType=1;
		public int Energy=2;
		public float timeWaitNext = 0.05f;
		protected bool mixToCombo = false;
		Vector3 mixToComboPos;
		public GameObject comboHintEffect;
		private ParticleSystem _comboHintParticles;
		private bool isComboHintShow = false;

		protected int birth;

		protected int initEnergy;

		/// <summary>
		/// Marks this bomb as absorbed into another bomb's combo. Update slides it toward pos at 10
		/// units per second, Hide runs 0.2 s later, and its destroy routine skips the explosion.
		/// </summary>
		public void SetToComboMix(Vector3 pos)
		{
			Invoke("Hide", 0.2f);

			mixToCombo = true;
			mixToComboPos = pos;
		}
		public override Chip GetChip()
		{
			return chip;
		}

		public bool comboHintShow
		{
			get
			{
				return isComboHintShow;
			}

			// With a particle system, the effect object stays active and only emission starts or
			// stops; without one, the whole object is toggled.
			set
			{
				if (_comboHintParticles)
				{
					comboHintEffect.SetActive(true);

					if (value)
					{
						_comboHintParticles.Play(true);
					}
					else
					{
						_comboHintParticles.Stop(true);
					}
				}
				else
				{
					comboHintEffect.SetActive(value);
				}

				isComboHintShow = value;
			}
		}
		private void Awake()
		{
			_comboHintParticles = comboHintEffect.GetComponentInChildren<ParticleSystem>();

			chip = GetComponent<Chip>();
			chip.powerup = Chip.PowerupType.Bomb;

			initEnergy = Energy;

			chip.DestroyChipAction += () => StartCoroutine(DestroyChipFunction());
			InitBomb();
		}

		/// <summary>
		/// Hook for subclasses, called at the end of Awake after chip and initEnergy are set.
		/// </summary>
		protected virtual void InitBomb()
		{
			
		}

		private void OnDestroy()
		{
			matching = false;
			FieldAssistant.main.allBombs.Remove(this);
		}

		private void Start()
		{
			chip.animController.PlayQueued("IdleAnim");
		}

		protected virtual IEnumerator DestroyChipFunction()
		{
			if (birth == SessionAssistant.EventCount)
			{
				chip.destroing = false;
				yield break;
			}
			
			comboHintShow = false;
			
			matching = true;


			// animate stays raised for the routine's lifetime and is lowered on both exits below.
			++MonoSingleton<SessionAssistant>.Instance.animate;


			yield return new WaitForSeconds(0.1f);

			AudioAssistant.Shot(Constants.BombCrushSounds[ExplodeType - 1]);

			if (chip.parentSlot == null)
			{
				Debug.LogError("[Bomb.DestroyChipFunction] Bomb not in slot");
				matching = false;
				chip.destroing = false;
				--MonoSingleton<SessionAssistant>.Instance.animate;
				yield break;
			}

			if (!mixToCombo)
			{
				List<Slot> way = null;
				if (chip.powerupCombo)
				{
					way = chip.parentSlot.slot.FindWayForPowerup(Chip.PowerupType.Bomb);
				}

				// Among the other bombs on the path, the highest ExplodeType is chosen as the
				// partner; with >=, a later bomb wins ties.
				if (way != null && chip.powerupCombo)
				{
					var achivere = MonoSingleton<Achievements>.Instance;
					
					var current = this;
					BombBase other = null;
					foreach (var slot in way)
					{
						var chip = slot.GetChip();
						var bo = chip.gameObject.GetComponent<BombBase>();
						if (bo == this)
						{
							continue;
						}

						if (other == null)
						{
							other = bo;
						}
						if (bo.ExplodeType >= other.ExplodeType)
						{
							other = bo;
						}

						// Each absorbed bomb is pulled toward this one before its slot is
						// exploded.
						bo.SetToComboMix(transform.position);

						slot.ProcessExplode();
					}

					if (achivere != null)
					{
						achivere.TrackExplodeBomb(current);
						achivere.TrackExplodeBomb(other);
					}

					// artRoot stays hidden while BoostManager runs the explosion and is shown
					// again just before despawn.
					chip.artRoot.SetActive(false);
					yield return BoostManager.Instance.ActivateExploudeForBomb(this, other);
				}
				else
				{
					if (Achievements.Instance != null)
					{
						Achievements.Instance.TrackExplodeBomb(this);
					}

					chip.artRoot.SetActive(false);
					yield return BoostManager.Instance.ActivateExploudeForBomb(this);
				}
			}

			chip.ParentRemove();

			SessionAssistant.logic.CollectEnergy(Energy, this);

			yield return new WaitForSeconds(0.1f);

			--MonoSingleton<SessionAssistant>.Instance.animate;

			matching = false;

			chip.artRoot.SetActive(true);
			Despawn();
		}

		/// <summary>
		/// Clearing mixToCombo lets a reused bomb explode normally again.
		/// </summary>
		public override void OnPoolEnter()
		{
			mixToCombo = false;
			base.OnPoolEnter();

			StopAllCoroutines();

			matching = false;

			Energy = initEnergy;

			chip.animController.Stop();
			
			comboHintShow = false;

			FieldAssistant.main.allBombs.Remove(this);
		}

		public override void OnPoolExit()
		{
			base.OnPoolExit();

			chip.lockMatch = true;
			chip.lockReplace = true;

			chip.powerupCombo = true;

			// Stamping birth makes DestroyChipFunction refuse destruction during the event that
			// spawned this bomb.
			birth = SessionAssistant.EventCount;

			chip.animController.Play("AppearAnim");
			chip.animController.PlayQueued("IdleAnim");

			FieldAssistant.main.allBombs.Add(this);
		}


		void Hide()
		{
			chip.HideChip();
		}

		void Update()
		{
			if (mixToCombo)
			{
				if (transform.position != mixToComboPos)
				{
					transform.position = Vector3.MoveTowards(transform.position, mixToComboPos, 10 * Time.deltaTime);
				}
			}
		}
	}
}
