/*
 * Runs one match-3 level session. Initialize reads the current level balance (moves, time,
 * rewards), adds mini-logic and booster components to this GameObject, and starts one of two
 * loops: a move-counting loop or a time-counting loop. Each loop waits for the first move and then
 * for moves or time to run out. It then locks input and opens a failure window unless the level is
 * complete by then. FinishLevelRoutine handles a win: it stops the active loop, turns leftover
 * moves or seconds into powerups, detonates every bomb, settles the coin reward and opens the
 * level-complete window. Booster selection is kept in a local list that is mirrored into
 * GameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using Assets.Scripts.Core;
using Assets.Scripts.Utilities;
using Match3Level;

namespace Match3Engine
{
	public class LevelLogic : MonoBehaviour
	{
		protected int _score;
		/// <summary>
		/// Beehive energy. AddCannonEnergy caps it at _maxEnergyForRainbow, SpentBeehiveEnergy
		/// zeroes it, and the HUD energy bar shows it as a fraction of that cap.
		/// </summary>
		protected int _energy;
		/// <summary>
		/// Seconds left in a timer session. Initialize and the failure path write this field
		/// directly; the code otherwise goes through TimeLeft so the HUD stays in step.
		/// </summary>
		protected float _timeLeft;
		/// <summary>
		/// Moves left. In a timer session it is set to int.MaxValue, so moves never run out there.
		/// </summary>
		protected int _movesCount;
		protected int _eventsCount;
		/// <summary>
		/// Incremented each time moves, time or a timer bomb ends the level unfinished. While it is
		/// above zero, TrackLevelCompleted reports 0 moves.
		/// </summary>
		protected int _failsCount;
		/// <summary>
		/// Counts purchases that actually added moves, i.e. those after which MovesCount is still
		/// positive.
		/// </summary>
		protected int _additionalMovesPurchases;

		/// <summary>
		/// Starts true, set false by ResetAll and true again by Initialize.
		/// </summary>
		protected bool _playing = true;
		protected bool _complete;
		protected bool _failed;

		protected bool _failedFromTimerBomb;
		/// <summary>
		/// FinishLevelRoutine sets it first and then exits early if it is already set, so the win
		/// sequence runs at most once per level.
		/// </summary>
		protected bool _finished; //is level really finished and not just a temporary don't fail state
		/// <summary>
		/// Chooses TimerRoutine over MainRoutine. Initialize sets it true only when the balance
		/// gives a positive time limit and no positive move limit.
		/// </summary>
		protected bool _timerSession;
		protected bool _spendingEnergy;

		/// <summary>
		/// Chip whose boost waits to be applied to a tapped slot. SelectBooster sets it, and
		/// ApplyChipBooster (on success) or ClearSelectedBoosters clears it.
		/// </summary>
		IBoostApplierChip _selectedBoosterSourceChip;
		/// <summary>
		/// Coins counted during the win sequence. It starts at the base coin reward and grows by
		/// one per coin flown from a bomb.
		/// </summary>
		protected int _collectedCoinsCount;

		/// <summary>
		/// Divisor for the energy bar fraction. Initialize resets it to 9 if it is zero, so the
		/// fraction stays finite.
		/// </summary>
		protected int _maxEnergyForRainbow = 9;
		/// <summary>
		/// Overwritten in FinishLevelRoutine with the coin reward count, which the complete window
		/// receives as the base reward.
		/// </summary>
		protected int _rewardForLevelComplete = 50;

		/// <summary>
		/// Handle to the running MainRoutine, kept so SoftRestart and FinishLevelRoutine can stop
		/// it.
		/// </summary>
		protected Coroutine _mainRoutineRef;
		/// <summary>
		/// Handle to the running TimerRoutine, used the same way as the MainRoutine handle.
		/// </summary>
		protected Coroutine _timerRoutineRef;

		//mini-logics
		protected List<LevelMiniLogic> miniLogics;

		/// <summary>
		/// Move count at the start of the loop (int.MaxValue in timer sessions). Both loops treat
		/// the first change away from this value as the first move.
		/// </summary>
		protected int _startMovesCount;

		/// <summary>
		/// When set, FinishLevelRoutine stops right after analytics and the FUE cleanup. Input,
		/// rewards and windows are then left untouched.
		/// </summary>
		internal bool __debugMode;

		public virtual float TimeLeft
		{
			get
			{
				return _timeLeft;
			}
			set
			{
				_timeLeft = value;
				// Each write updates the HUD timer, including the 0.1 s ticks from TimerRoutine.
				HUDController.SetTimeLeft(_timeLeft);
			}
		}

		public virtual int MovesCount
		{
			get
			{
				return _movesCount;
			}
			set
			{
				_movesCount = value;
				// Each write updates the HUD move counter, including int.MaxValue in timer
				// sessions.
				HUDController.SetMovesCount(_movesCount);
			}
		}

		public virtual int EventCount
		{
			get
			{
				return _eventsCount;
			}
			set
			{
				_eventsCount = value;
			}
		}

		public int FailsCount
		{
			get { return _failsCount; }
		}

		public virtual bool IsPlaying
		{
			get
			{
				return _playing;
			}
		}

		public virtual bool IsComplete
		{
			get
			{
				return _complete;
			}
		}

		public virtual bool IsFailed
		{
			get
			{
				return _failed;
			}
		}

		public virtual bool IsFinished
		{
			get { return _finished; }
		}

		/// <summary>
		/// Set once by ProcessFirstMove and not reset by ResetAll.
		/// </summary>
		public bool IsFirstMoveMaked
		{ get; private set; }

		/// <summary>
		/// Raised at most once. ProcessFirstMove drops every handler after raising it, so handlers
		/// added after the first move are never called.
		/// </summary>
		public event UnityAction OnFirstMoveMaked;

		/// <summary>
		/// Time.time at the first move. Both tracking methods measure play time from this value.
		/// </summary>
		public float AnalyticsStartTime
		{ get; private set; }

		public bool IsFailedFromTimerBomb
		{
			get { return _failedFromTimerBomb; }
		}

		public int AdditionalMovesPurchases
		{
			get { return _additionalMovesPurchases; }
		}

		/// <summary>
		/// When the balance has its own rewards, Initialize swaps in that list. Later coin changes
		/// are then made on the balance's own entries.
		/// </summary>
		protected List<Match3Level.LevelReward> _rewards = new List<LevelReward>();

		/// <summary>
		/// Local selection mirror. ApplyBoost uses only boosters listed here, and SelectBooster
		/// keeps the entries unique.
		/// </summary>
		List<BoosterType> _selectedBoosters = new List<BoosterType>();
		/// <summary>
		/// Pre-level powerups actually spawned by ApplyPrelevelPowerupsRoutine, in spawn order.
		/// </summary>
		List<BoosterType> _prelevelBoosters = new List<BoosterType>();

		public List<BoosterType> PurchasableBoostersUsed
		{
			get {
				return _purchasableBoostersUsed;
			}
		}
		/// <summary>
		/// Boosters successfully applied through ApplyBoost. Beehive is left out of this list.
		/// </summary>
		List<BoosterType> _purchasableBoostersUsed = new List<BoosterType>();

		public int CollectedCoinsCount
		{
			get { return _collectedCoinsCount; }
		}

		public List<BoosterType> PrelevelBoosters
		{ get { return _prelevelBoosters; } }

		public IBoostApplierChip SelectedBoosterSourceChip
		{ get { return _selectedBoosterSourceChip; } }

		/// <summary>
		/// Skipped for Safe levels and when no analytics instance exists. Play time is truncated to
		/// whole seconds from the first move: a first move at 12.4 s and a finish at 95.9 s reports
		/// 83.
		/// </summary>
		public void TrackLevelCompleted()
		{
			if(LevelLoadController.Match3Type == Match3Type.Safe)
			{
				return;
			}

			if(AnalyticsController.HasInstance)
			{
				int level = GameController.Instance.GetMatch3Level();
				int moves = _failsCount > 0 ? 0 : MovesCount;
				float playTime = Time.time - AnalyticsStartTime;
				AnalyticsController.Instance.TrackLevelCompleted(level, moves, (int)playTime);
			}
		}

		/// <summary>
		/// Uses the same Safe-level and analytics guards as TrackLevelCompleted, but reports no
		/// move count.
		/// </summary>
		public void TrackLevelFailed()
		{
			if(LevelLoadController.Match3Type == Match3Type.Safe)
			{
				return;
			}

			if(AnalyticsController.HasInstance)
			{
				int level = GameController.Instance.GetMatch3Level();
				float playTime = Time.time - AnalyticsStartTime;
				AnalyticsController.Instance.TrackLevelFailed(level, (int)playTime);
			}
		}

		/// <summary>
		/// Removes the mini-logic components that InitMinilogics added to this GameObject.
		/// </summary>
		void OnDestroy()
		{
			foreach(var log in miniLogics)
			{
				Destroy(log);
			}
		}

		/// <summary>
		/// Sets up a level from the current balance. With a balance, the coin reward is either
		/// added onto the balance's existing coin entry or appended as a new coin entry; when the
		/// balance lists no rewards, a coin entry and one star are added. Without a balance, only
		/// 50 coins are added, and the move and time counts keep their previous values. Example:
		/// movesLimit 20 and timeLimit 0 gives a move session with MovesCount 20; movesLimit 0 and
		/// timeLimit 90 gives a timer session.
		/// </summary>
		public virtual void Initialize(FieldData fd)
		{
			var activeBalance = LevelLoadController.currLevelBalance;
			if(activeBalance != null)
			{
				_movesCount = activeBalance.movesLimit;
				_timeLeft = activeBalance.timeLimit;

				if(_maxEnergyForRainbow == 0)
				{
					_maxEnergyForRainbow = 9;
				}
				
				if(activeBalance.levelRewards.Count > 0)
				{
					_rewards = activeBalance.levelRewards;

					var coins = activeBalance.levelRewards.Find((x) => x.type == SoftCurrencyType.Coins);
					if(coins != null)
					{
						coins.count += activeBalance.levelReward;
					}
					else
					{
						_rewards.Add(new Match3Level.LevelReward {
							type = SoftCurrencyType.Coins,
							count = activeBalance.levelReward
						});
					}
				}
				else
				{
					_rewards.Add(new Match3Level.LevelReward {
						type = SoftCurrencyType.Coins,
						count = activeBalance.levelReward
					});

					_rewards.Add(new Match3Level.LevelReward {
						type = SoftCurrencyType.Stars,
						count = 1
					});
				}

			}
			else
			{
				_maxEnergyForRainbow = 9;
				_rewards.Add(new Match3Level.LevelReward {
					type = SoftCurrencyType.Coins,
					count = 50
				});
			}

			// Both limits zero counts as a move session. A positive move limit always wins over a
			// time limit.
			_timerSession = _timeLeft > 0 && !(_movesCount > 0);

			_eventsCount++;
			_playing = true;

			// Mini-logics are built before boosters. InitBoosters may start the pre-level powerup
			// routine, which waits on the field and session before it acts.
			InitMinilogics(fd);
			InitBoosters();

			if(_timerSession)
			{
				// Reassigned through the property only to push the value to the HUD.
				TimeLeft = _timeLeft;
				// In a timer session the moves never reach zero, and _startMovesCount matches it
				// so the first-move check still works.
				MovesCount = _startMovesCount = int.MaxValue;
				_timerRoutineRef = StartCoroutine(TimerRoutine());
			}
			else
			{
				MovesCount = _startMovesCount = _movesCount;
				_mainRoutineRef = StartCoroutine(MainRoutine());
			}

			HUDController.SetTimeLimitMode(_timerSession);
		}

		/// <summary>
		/// Adds one component per goal present in the field data. The coral scan stops at the first
		/// cell with coral above zero; the inner break only leaves the current row, so the outer
		/// check is needed to stop the row loop. Each toy and slice field that is present gets its
		/// own component, tagged with its chip type. Treasures are added only when the array is
		/// non-empty.
		/// </summary>
		void InitMinilogics(FieldData fd)
		{
			miniLogics = new List<LevelMiniLogic>();

			bool coralExist = false;
			foreach(var l in fd.lines)
			{
				foreach(var c in l.cells)
				{
					coralExist = c.coral > 0;
					if(coralExist)
					{
						break;
					}
				}

				if(coralExist)
				{
					break;
				}
			}

			if(coralExist)
			{
				var comp = gameObject.AddComponent<HoneyMiniLogic>();
				comp.Initialize(fd);
				miniLogics.Add(comp);
			}

			if(fd.collectToy1 != null)
			{
				var comp = gameObject.AddComponent<ToyMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Toy_1);
				miniLogics.Add(comp);
			}

			if(fd.collectToy2 != null)
			{
				var comp = gameObject.AddComponent<ToyMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Toy_2);
				miniLogics.Add(comp);
			}

			if(fd.collectToy3 != null)
			{
				var comp = gameObject.AddComponent<ToyMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Toy_3);
				miniLogics.Add(comp);
			}

			if(fd.collectToy4 != null)
			{
				var comp = gameObject.AddComponent<ToyMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Toy_4);
				miniLogics.Add(comp);
			}

			if(fd.collectToy5 != null)
			{
				var comp = gameObject.AddComponent<ToyMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Toy_5);
				miniLogics.Add(comp);
			}

			if(fd.collectToy6 != null)
			{
				var comp = gameObject.AddComponent<ToyMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Toy_6);
				miniLogics.Add(comp);
			}

			if(fd.collectSlice1 != null)
			{
				var comp = gameObject.AddComponent<SlicesMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Slice_1);
				miniLogics.Add(comp);
			}

			if(fd.collectSlice2 != null)
			{
				var comp = gameObject.AddComponent<SlicesMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Slice_2);
				miniLogics.Add(comp);
			}

			if(fd.collectSlice3 != null)
			{
				var comp = gameObject.AddComponent<SlicesMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Slice_3);
				miniLogics.Add(comp);
			}

			if(fd.collectSlice4 != null)
			{
				var comp = gameObject.AddComponent<SlicesMiniLogic>();
				comp.Initialize(fd, Constants.ChipType.Slice_4);
				miniLogics.Add(comp);
			}

			if(fd.trashChips != null)
			{
				var comp = gameObject.AddComponent<NutsMiniLogic>();
				comp.Initialize(fd);
				miniLogics.Add(comp);
			}

			if(fd.timerBombs != null)
			{
				var comp = gameObject.AddComponent<TimerBombsMiniLogic>();
				comp.Initialize(fd);
				miniLogics.Add(comp);
			}

			if(fd.treasures != null && fd.treasures.Length > 0)
			{
				var comp = gameObject.AddComponent<HiddenElemMiniLogic>();
				comp.Initialize(fd);
				miniLogics.Add(comp);
			}

			if(fd.jellyfishOptions != null)
			{
				var comp = gameObject.AddComponent<LizardMiniLogic>();
				comp.Initialize(fd);
				miniLogics.Add(comp);
			}

			if(fd.helpBonusChips != null)
			{
				var comp = gameObject.AddComponent<FireworkMiniLogic>();
				comp.Initialize(fd);
				miniLogics.Add(comp);
			}
		}

		/// <summary>
		/// With a GameController, only unlocked boosters get components, and the pre-level powerup
		/// routine is started. Without one, all six booster components are added and no pre-level
		/// powerups are applied.
		/// </summary>
		void InitBoosters()
		{
			if(GameController.HasInstance)
			{
				if(!GameController.Instance.IsBoosterLocked(BoosterType.Lasso))
				{
					gameObject.AddComponent<BoosterLasso>();
				}

				if(!GameController.Instance.IsBoosterLocked(BoosterType.MowingMachine))
				{
					gameObject.AddComponent<BoosterMowingMachine>();
				}

				if(!GameController.Instance.IsBoosterLocked(BoosterType.Bull))
				{
					gameObject.AddComponent<BoosterBull>();
				}

				if(!GameController.Instance.IsBoosterLocked(BoosterType.Mole))
				{
					gameObject.AddComponent<BoosterMole>();
				}

				if(!GameController.Instance.IsBoosterLocked(BoosterType.Mill))
				{
					gameObject.AddComponent<BoosterMill>();
				}

				if(!GameController.Instance.IsBoosterLocked(BoosterType.Beehive))
				{
					gameObject.AddComponent<BoosterBeehive>();
				}

				StartCoroutine(ApplyPrelevelPowerupsRoutine());
			} else
			{
				gameObject.AddComponent<BoosterLasso>();
				gameObject.AddComponent<BoosterMowingMachine>();
				gameObject.AddComponent<BoosterBull>();
				gameObject.AddComponent<BoosterMole>();
				gameObject.AddComponent<BoosterMill>();
				gameObject.AddComponent<BoosterBeehive>();
			}

			HUDController.ResetBoosterButtons();
			HUDController.ShowBoosterButtonPanel();
		}

		/// <summary>
		/// Stops every coroutine on this behaviour, including the session loop and any powerup
		/// conversion. IsFirstMoveMaked, _rewards, the booster selection and the collected coin
		/// count keep their values.
		/// </summary>
		public virtual void ResetAll()
		{
			StopAllCoroutines();

			_score = 0;
			_timeLeft = 0;
			_movesCount = 0;
			_eventsCount = 0;
			_failsCount = 0;
			_energy = 0;
			_additionalMovesPurchases = 0;

			_purchasableBoostersUsed.Clear();
			_prelevelBoosters.Clear();

			_playing = false;
			_complete = false;
			_failed = false;

			_failedFromTimerBomb = false;
			_finished = false;

			SlotGenerator.ResetEvents();

			foreach(var st in miniLogics)
			{
				st.ResetAll();
			}
		}

		/// <summary>
		/// Returns true when there are no mini-logics.
		/// </summary>
		protected bool IsAllMiniLogicsComplete()
		{
			foreach(var st in miniLogics)
			{
				if(!st.IsComplete)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Starts the win sequence only when IsComplete already reports true and the finish has not
		/// begun.
		/// </summary>
		public void CheckComplete()
		{
			if(IsComplete && !IsFinished)
			{
				StartCoroutine(FinishLevelRoutine());
			}
		}

		/// <summary>
		/// The first call records the analytics start time and raises OnFirstMoveMaked; later calls
		/// return at once. Both loops and ApplyBoost can trigger it.
		/// </summary>
		protected void ProcessFirstMove()
		{
			if(IsFirstMoveMaked)
			{
				return;
			}

			IsFirstMoveMaked = true;
			AnalyticsStartTime = Time.time;

			if(OnFirstMoveMaked != null)
			{
				OnFirstMoveMaked();
			}

			OnFirstMoveMaked = null;
		}

		/// <summary>
		/// Base version handles nothing and returns false.
		/// </summary>
		public virtual bool Collect(CollectItemData data)
		{
			return false;
		}

		/// <summary>
		/// Only bombs matter here. Once the level is complete, a bomb's Energy becomes flying coins
		/// for the reward. Before that, the bomb counts toward an explosion chain, and, when energy
		/// is positive, Energy particles fly to the bar, which then gains the energy value.
		/// </summary>
		public virtual void CollectEnergy(int energy, ChipBehaviour chipBeh = null)
		{
			if(IsComplete)
			{
				if(chipBeh is BombBase)
				{
					CollectCoinsFromBombs(chipBeh.transform, (chipBeh as BombBase).Energy);
				}
				return;
			}

			if(chipBeh is BombBase)
			{
				CheckForExplosionChain(chipBeh as BombBase);

				int bombEnergy = (chipBeh as BombBase).Energy;
				int resultEnergy = energy;
				if(resultEnergy > 0)
				{
					StartCoroutine(CollectEnergyFromBombs(chipBeh.transform, bombEnergy, resultEnergy));
				}

			}
		}

		/// <summary>
		/// Chain state is keyed by the MovesCount value. Bombs seen while that value stays the same
		/// belong to one chain, and their positions are summed so the chain centre can be averaged.
		/// </summary>
		private int _lastExplChainMovesCount;
		private Vector3 _explosionChainPos;
		private int _explosionChainLength;

		/// <summary>
		/// Example: with 15 moves left, the first bomb starts a chain of length 1 at its position.
		/// A second bomb, still at 15 moves, adds its position and makes the length 2, which starts
		/// ExplosionChainRoutine. Further bombs only extend the chain.
		/// </summary>
		private void CheckForExplosionChain(BombBase bomb)
		{
			if(MovesCount != _lastExplChainMovesCount)
			{
				_lastExplChainMovesCount = MovesCount;
				_explosionChainLength = 1;
				_explosionChainPos = bomb.transform.position;
			}
			else
			{
				_explosionChainPos += bomb.transform.position;
				_explosionChainLength++;

				if(_explosionChainLength == 2)
				{
					StartCoroutine(ExplosionChainRoutine(MovesCount));
				}
			}
		}

		/// <summary>
		/// Polls every 0.055 s. Growth while MovesCount is unchanged takes a fresh snapshot and
		/// resets the counter; four polls in a row without growth end the chain. The reported
		/// position is the sum divided by the length (bombs at x 0, 2 and 4 give 6 / 3 = 2), and
		/// the length is capped at 5.
		/// </summary>
		IEnumerator ExplosionChainRoutine(int movesCount)
		{
			int chainPrevLength = _explosionChainLength;
			Vector3 explosionPos = _explosionChainPos;

			int checks = 0;
			while(true)
			{
				yield return new WaitForSeconds(0.055f);

				if(chainPrevLength < _explosionChainLength && MovesCount == movesCount)
				{
					explosionPos = _explosionChainPos;
					chainPrevLength = _explosionChainLength;

					checks = 0;
				}
				else
				{
					if(++checks > 3)
					{
						break;
					}	
				}
			}

			OnExplosionChainEnd(explosionPos / chainPrevLength, Mathf.Clamp(chainPrevLength, 0, 5));
		}

		public void OnExplosionChainEnd(Vector3 pos, int length)
		{
			HUDController.ShowExplosionChainPopup(pos, length);
		}

		/// <summary>
		/// Needs a selected source chip, and refuses a slot that holds that chip itself. Only a
		/// successful ApplyBoostOnSlot deselects the connected booster, refreshes the HUD, unblurs
		/// the slots and clears the source chip.
		/// </summary>
		public virtual bool ApplyChipBooster(Slot slot)
		{
			if (SelectedBoosterSourceChip == null)
			{
				return false;
			}

			var chip = slot.GetChip();
			if (chip != null && chip.ChipBehaviour == SelectedBoosterSourceChip as ChipBehaviour)
			{
				return false;
			}

			var result = SelectedBoosterSourceChip.ApplyBoostOnSlot(slot, true);

			if (!result)
			{
				return false;
			}

			SessionAssistant.logic.DeselectBooster(SelectedBoosterSourceChip.GetConnectedBooster());

			HUDController.ResetBoosterButtons();
			HUDController.RefreshBoosterButtons();
			HUDController.UnblurSlots();
			SessionAssistant.Instance.RestartHint();

			_selectedBoosterSourceChip = null;

			SessionAssistant.Instance.RestartHint();

			return true;
		}

		/// <summary>
		/// Picks the booster component only when that type is in the local selection; otherwise it
		/// returns false. ProcessFirstMove is passed as a callback so a booster can count as the
		/// first move. On success Beehive is not added to the purchasable list, but its price is
		/// still added to usedGoldValue when a GameController exists.
		/// </summary>
		public virtual bool ApplyBoost(BoosterType boost, Slot slot)
		{
			if(slot == null)
			{
				return false;
			}

			BoosterBase comp = null;
			if(boost == BoosterType.Beehive && IsBoosterSelected(boost))
			{
				comp = GetComponent<BoosterBeehive>();
			} else if(boost == BoosterType.Lasso && IsBoosterSelected(boost))
			{
				comp = GetComponent<BoosterLasso>();
			}else if(boost == BoosterType.MowingMachine && IsBoosterSelected(boost))
			{
				comp = GetComponent<BoosterMowingMachine>();
			} else if(boost == BoosterType.Bull && IsBoosterSelected(boost))
			{
				comp = GetComponent<BoosterBull>();
			} else if(boost == BoosterType.Mole && IsBoosterSelected(boost))
			{
				comp = GetComponent<BoosterMole>();
			} else if(boost == BoosterType.Mill && IsBoosterSelected(boost))
			{
				comp = GetComponent<BoosterMill>();
			}

			if(comp == null)
			{
				return false;
			}

			bool result = comp.ApplyBoost(slot, ProcessFirstMove);

			if(result)
			{
				if(boost != BoosterType.Beehive)
				{
					_purchasableBoostersUsed.Add(boost);
				}

				if (GameController.Instance != null)
				{
					SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPrice(boost);
				}
			}

			return result;
		}

		/// <summary>
		/// ExtraBundle first logs an achievement for each kind it contains. It then calls
		/// ReplaceRandomChipToPowerup once per unit of each bomb kind, adds Lasso to the inventory
		/// rather than the field, and extends timer bombs. Finally it adds time or moves depending
		/// on the session type, and the session resumes only if the total is still positive. Only
		/// added moves count as a purchase. ReturnLizards moves the lizards down and resumes only
		/// if that logic has not failed, then falls through to return false.
		/// </summary>
		public virtual bool ApplyGoods(Goods goods)
		{
			if(goods is ExtraBundle)
			{
				var bundle = goods as ExtraBundle;
				if(bundle.BombLineCount > 0)
				{
					Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_line);
				}

				if(bundle.BombCrossCount > 0)
				{
					Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_Cross);
				}

				if(bundle.TornadoCount > 0)
				{
					Achievements.Instance.TrackTakeBooster(BoosterType.Tornado);
				}

				if(bundle.LassoCount > 0)
				{
					Achievements.Instance.TrackTakeBooster(BoosterType.Lasso);
				}


				for(int i = 0; i < bundle.BombLineCount; i++)
				{
					FieldAssistant.main.ReplaceRandomChipToPowerup(1, true);
				}

				for(int i = 0; i < bundle.BombCrossCount; i++)
				{
					FieldAssistant.main.ReplaceRandomChipToPowerup(2, true);
				}

				for(int i = 0; i < bundle.TornadoCount; i++)
				{
					FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
				}

				if(bundle.LassoCount > 0)
				{
					GameController.Instance.AddBooster(BoosterType.Lasso, bundle.LassoCount, CurrencySource.None);
					HUDController.RefreshBoosterButtons();
				}

				if(bundle.TimerBombMoves>0)
				{
					AddExtraMovesForTimerBombs(bundle.TimerBombMoves);
				}

				if(_timerSession)
				{
					TimeLeft += bundle.TimeAdd;
					if(TimeLeft > 0)
					{
						SessionAssistant.Instance.ContinueSession();
					}
				} else
				{
					MovesCount += bundle.MovesCount;
					if(MovesCount > 0)
					{
						SessionAssistant.Instance.ContinueSession();
						_additionalMovesPurchases++;
					}
				}

				return true;
			}
			else if(goods is ExtraTime)
			{
				TimeLeft += (goods as ExtraTime).Count;
				if(TimeLeft > 0)
				{
					SessionAssistant.Instance.ContinueSession();
				}

				return true;
			}
			else if(goods is ExtraMoves)
			{
				MovesCount += (goods as ExtraMoves).Count;
				if(MovesCount > 0)
				{
					SessionAssistant.Instance.ContinueSession();
					_additionalMovesPurchases++;
				}

				return true;
			} else if(goods is ReturnLizards)
			{
				// Find returns a Unity object here, so the condition uses Unity's null check.
				if(miniLogics.Find((x) => x is LizardMiniLogic))
				{
					var logic = miniLogics.Find((x) => x is LizardMiniLogic) as LizardMiniLogic;
					logic.MoveLizardsDown((goods as ReturnLizards).Count);
					if(!logic.IsFailed)
					{
						SessionAssistant.Instance.ContinueSession();
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Which powerups to spawn is decided before the waits: a booster must be both owned and
		/// selected. The routine then waits for the field, for any running FUE to end, and for
		/// CanIBlast. Input stays locked while each powerup replaces a random chip with its art
		/// hidden for 0.5 s under a spawn effect. Taking the booster from the inventory is deferred
		/// to the next move, and it is deselected only if UseBooster succeeds.
		/// </summary>
		private IEnumerator ApplyPrelevelPowerupsRoutine()
		{
			bool canSpawnLine = GameController.Instance.GetBoosterCount(BoosterType.Bomb_line) > 0 && GameController.Instance.IsBoosterSelected(BoosterType.Bomb_line);
			bool canSpawnCross = GameController.Instance.GetBoosterCount(BoosterType.Bomb_Cross) > 0 && GameController.Instance.IsBoosterSelected(BoosterType.Bomb_Cross);
			bool canSpawnTornado = GameController.Instance.GetBoosterCount(BoosterType.Tornado) > 0 && GameController.Instance.IsBoosterSelected(BoosterType.Tornado);

			yield return new WaitForSeconds(0.25f);
			yield return new WaitUntil(() => FieldCamera.Instance.IsFieldShown);
			yield return new WaitForSeconds(0.25f);
			yield return new WaitUntil(() => FUEController.fueInProgress == null || FUEController.fueInProgress.IsEnded);
			yield return new WaitUntil(() => SessionAssistant.Instance.CanIBlast());

			ControlAssistant.LockInput();

			if(canSpawnLine)
			{
				_prelevelBoosters.Add(BoosterType.Bomb_line);

				AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
				// The price is counted as used gold at spawn time, before the booster is taken
				// from the inventory.
				SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPrice(BoosterType.Bomb_line);
				var ch = FieldAssistant.main.ReplaceRandomChipToPowerup(1, true);
				ch.artRoot.SetActive(false);

				PoolManager.Instance.CiderSpawnEffect_Pool.GetObject().Spawn(null, ch.transform.position);

				yield return new WaitForSeconds(0.5f);
				ch.artRoot.SetActive(true);

				SessionAssistant.Instance.AddNextMoveAction(() =>
					{
						Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_line);
						if(GameController.Instance.UseBooster(BoosterType.Bomb_line))
						{
							GameController.Instance.DeselectBooster(BoosterType.Bomb_line);
						}
					});
				yield return new WaitForSeconds(0.25f);
			}

			if(canSpawnCross)
			{
				_prelevelBoosters.Add(BoosterType.Bomb_Cross);

				AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
				SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPrice(BoosterType.Bomb_Cross);
				var ch = FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
				ch.artRoot.SetActive(false);

				PoolManager.Instance.ScarecrowSpawnEffect_Pool.GetObject().Spawn(null, ch.transform.position);

				yield return new WaitForSeconds(0.5f);
				ch.artRoot.SetActive(true);

				SessionAssistant.Instance.AddNextMoveAction(() =>
					{
						Achievements.Instance.TrackTakeBooster(BoosterType.Bomb_Cross);
						if(GameController.Instance.UseBooster(BoosterType.Bomb_Cross))
						{
							GameController.Instance.DeselectBooster(BoosterType.Bomb_Cross);
						}
					});
				yield return new WaitForSeconds(0.25f);
			}

			if(canSpawnTornado)
			{
				_prelevelBoosters.Add(BoosterType.Tornado);

				AudioAssistant.Shot("PrelevelBoosterCharge", 0.5f);
				SessionAssistant.Instance.usedGoldValue += GameController.Instance.GetBoosterPrice(BoosterType.Tornado);
				var ch = FieldAssistant.main.ReplaceRandomChipToPowerup(4, true);
				ch.artRoot.SetActive(false);

				PoolManager.Instance.TornadoSpawnEffect_Pool.GetObject().Spawn(null, ch.transform.position);

				yield return new WaitForSeconds(0.5f);
				ch.artRoot.SetActive(true);

				SessionAssistant.Instance.AddNextMoveAction(() =>
					{
						Achievements.Instance.TrackTakeBooster(BoosterType.Tornado);
						if(GameController.Instance.UseBooster(BoosterType.Tornado))
						{
							GameController.Instance.DeselectBooster(BoosterType.Tornado);
						}
					});
				yield return new WaitForSeconds(0.25f);
			}

			// Runs after every spawn, so input stays locked for the whole sequence, however many
			// powerups it includes.
			SessionAssistant.Instance.RestartHint();

			ControlAssistant.UnlockInput(false);
		}

		/// <summary>
		/// Skips destroyed timer bombs using Unity's null check.
		/// </summary>
		public void AddExtraMovesForTimerBombs(int add)
		{
			foreach(var bomb in FieldAssistant.main.allTimerBombs)
			{
				if(bomb)
				{
					bomb.AddExtraMoves(add);
				}
			}
		}

		/// <summary>
		/// Caps the total at the maximum. With a maximum of 9, 7 + 4 gives 9 and a full bar; 3
		/// gives about 0.33.
		/// </summary>
		public void AddCannonEnergy(int energy)
		{
			_energy = Mathf.Min(_maxEnergyForRainbow, _energy + energy);

			HUDController.GetEnergyBar().Value = (float)_energy/_maxEnergyForRainbow;
		}

		public void SpentBeehiveEnergy()
		{
			_energy = 0;
			HUDController.GetEnergyBar().Value = 0;
		}

		/// <summary>
		/// Runs at most once until ResetFailFromTimerBomb clears the flag.
		/// </summary>
		public void FailLevelFromTimerExplosion()
		{
			if(IsFailedFromTimerBomb)
			{
				return;
			}

			_failedFromTimerBomb = true;

			StartCoroutine(FailFromTimerExplosionRoutine());
		}

		public void ResetFailFromTimerBomb()
		{
			_failedFromTimerBomb = false;
		}

		/// <summary>
		/// First phase: yields each frame until _movesCount moves away from the start value, then
		/// records the first move. Second phase: polls each frame until moves reach zero. It then
		/// locks input and waits via Utils.WaitFor until CanIFinish holds. If the level is still
		/// not complete, moves are forced to 0, a fail is counted and the out-of-moves window
		/// follows; a completed level is left to FinishLevelRoutine.
		/// </summary>
		protected virtual IEnumerator MainRoutine()
		{
			while(!IsFirstMoveMaked)
			{
				if(_movesCount == _startMovesCount)
				{
					yield return 0;
				} else
				{
					ProcessFirstMove();
				}
			}

			while(MovesCount > 0)
			{
				yield return 0;
			}

			ControlAssistant.LockInput();
			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));

			if(!IsComplete)
			{
				MovesCount = 0;
				++_failsCount;

				_mainRoutineRef = null;
				StartCoroutine(NoMovesRoutine());
			}
		}

		/// <summary>
		/// Same first-move phase as MainRoutine. Time then drops by 0.1 after each 0.1 s wait until
		/// it is at or below zero, so a 60 s limit takes about 600 ticks. On failure _timeLeft is
		/// zeroed directly, bypassing the HUD, and the time-up window follows.
		/// </summary>
		protected virtual IEnumerator TimerRoutine()
		{
			while(!IsFirstMoveMaked)
			{
				if(_movesCount == _startMovesCount)
				{
					yield return 0;
				} else
				{
					ProcessFirstMove();
				}
			}

			var wait_100 = new WaitForSeconds(0.1f);
			while(TimeLeft > 0)
			{
				yield return wait_100;
				TimeLeft -= 0.1f;
			}

			ControlAssistant.LockInput();
			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));

			if(!IsComplete)
			{
				_timeLeft = 0;
				++_failsCount;

				_timerRoutineRef = null;
				StartCoroutine(NoTimeRoutine());
			}
		}

		/// <summary>
		/// Uses collect panel slot 14, the slot FinishLevelRoutine adds for the bonus. Nothing
		/// happens if that slot is missing. Each coin flies from the bomb in a random direction,
		/// and one coin is added after its flight time, when the slot also bounces and plays an
		/// effect.
		/// </summary>
		private void CollectCoinsFromBombs(Transform trans, int coinsCount)
		{
			if(trans == null)
			{
				return;
			}

			var collectSlot = HUDController.GetCollectPanelSlot(14);

			if(collectSlot)
			{
				for(int i = 0; i < coinsCount; i++)
				{
					var go = PoolManager.Instance.FlyCoin_Pool.GetObject().Spawn(null, trans.position).gameObject;
					var time = AnimationAssistant.main.CollectCoinFlyTo(go.transform, collectSlot.GetPos(),
						Utils.Rotate2DVec(Vector3.down, Random.Range(0, 360)) * 2, 8);

					StartCoroutine(AddCollectSlotValueRoutine(go, 14, 1, time));

					SessionAssistant.Instance.After(time, () => {
						PanelCollectingTask.BounceTaskSlot(collectSlot.transform);

						PoolManager.Instance.FinGoalChip_Pool.GetObject().Spawn(null, collectSlot.GetPos());
					});
				}
			}
		}

		/// <summary>
		/// Stops without adding energy if the source is gone, the level is finished or Beehive is
		/// locked. Each of count particles despawns 0.25 s after its own flight. Energy is added
		/// once, after the longest flight (at least 0.5 s).
		/// </summary>
		private IEnumerator CollectEnergyFromBombs (Transform t, int count, int energy)
		{
			if (t == null)
			{
				yield break;
			}

			if (IsFinished)
			{
				yield break;
			}

			if(GameController.Instance && GameController.Instance.IsBoosterLocked(BoosterType.Beehive))
			{
				yield break;
			}

			var posX = HUDController.GetEnergyBar().GetCollectPoint();
			var maxDuration = 0.5f;

			for (int i = 0; i < count; i++)
			{
				var obj = PoolManager.Instance.FlyEnergy_Pool.GetObject().Spawn(null, t.position);

				var seqTarget = AnimationAssistant.main.CollectEnergyFlyTo(obj.transform,
					posX,
					i
				);

				var duration = seqTarget.Duration();
				if (duration > maxDuration)
				{
					maxDuration = duration;
				}

				obj.Invoke("Despawn", duration + 0.25f);
			}

			yield return new WaitForSeconds(maxDuration);
			AddCannonEnergy(energy);
		}

		/// <summary>
		/// Counts coins only when the flight ends, so the panel number rises as each coin lands.
		/// The coin object is then shrunk for 0.25 s and destroyed.
		/// </summary>
		IEnumerator AddCollectSlotValueRoutine(GameObject go, int slotId, int count, float delay)
		{
			var wait = new WaitForSeconds(delay);
			yield return wait;

			_collectedCoinsCount += count;

			AudioAssistant.Shot(Constants.CoinsAddSounds[1], 0.5f);
			HUDController.SetCollectPanelSlotData(slotId, _collectedCoinsCount);

			float destroyDur = 0.25f;
			go.transform.DOScale(0.65f, destroyDur);

			yield return new WaitForSeconds(destroyDur);
			Destroy(go);
		}

		/// <summary>
		/// Replaces the session loop with a fresh one. IsFirstMoveMaked stays true, so the new loop
		/// skips the first-move wait. With moves or time still at zero, it goes straight back to
		/// the failure path, so they must be added first.
		/// </summary>
		public virtual void SoftRestart()
		{
			if(_mainRoutineRef != null)
			{
				StopCoroutine(_mainRoutineRef);
			}

			if(_timerRoutineRef != null)
			{
				StopCoroutine(_timerRoutineRef);
			}

			if(_timerSession)
			{
				_timerRoutineRef = StartCoroutine(TimerRoutine());
			} else
			{
				_mainRoutineRef = StartCoroutine(MainRoutine());
			}
		}

		/// <summary>
		/// Counts the fail only after CanIFinish, then waits for CanIWait. It then pauses the
		/// session, hides the field and opens the out-of-moves window with its third argument true,
		/// unlike NoMovesRoutine.
		/// </summary>
		protected virtual IEnumerator FailFromTimerExplosionRoutine()
		{
			ControlAssistant.LockInput();
			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIFinish(), 0.5f));
			++_failsCount;
			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.5f));

			SessionAssistant.Instance.PauseSession();
			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			var win = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
			win.SetData(SessionAssistant.logic.GetMainTaskList(), SessionAssistant.logic.FailsCount, true);

			AudioAssistant.ShotWithDelay("YouLose", 0.5f);

			win.OpenWindow();

			_mainRoutineRef = null;
		}

		/// <summary>
		/// Runs after MainRoutine has counted the fail. It waits for the board to settle, pauses
		/// the session, hides the field and opens the out-of-moves window with the current task
		/// list.
		/// </summary>
		protected virtual IEnumerator NoMovesRoutine()
		{
			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.5f));

			SessionAssistant.Instance.PauseSession();
			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			var win = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
			win.SetData(SessionAssistant.logic.GetMainTaskList(), SessionAssistant.logic.FailsCount, false);

			AudioAssistant.ShotWithDelay("YouLose", 0.5f);

			win.OpenWindow();
		}

		/// <summary>
		/// Unlike the moves case, the time-up window is opened without setting any data first.
		/// </summary>
		protected virtual IEnumerator NoTimeRoutine()
		{
			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.5f));

			SessionAssistant.Instance.PauseSession();
			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			var win = UIMainController.Instance.GetWindow("TimeUp");
			win.OpenWindow();
		}

		/// <summary>
		/// Win sequence, started at most once. It tracks completion, stops the session loop, turns
		/// leftovers into powerups (except on Safe levels), hides the field, ends the session and
		/// opens the complete window. Initialize always adds a coin reward entry, so coins is
		/// found. The base is the coin count, and coins flown while IsComplete holds raise the
		/// total. Example: base 50 plus 12 bomb coins gives a total of 62, and the window shows 50
		/// and a bonus of 12.
		/// </summary>
		protected IEnumerator FinishLevelRoutine()
		{
			if(_finished)
			{
				yield break;
			}

			_finished = true;

			TrackLevelCompleted();
			SessionAssistant.EventCount++;

			if(SessionAssistant.fue != null)
			{
				Destroy(SessionAssistant.fue);
			}

			if(__debugMode)
			{
				yield break;
			}

			ControlAssistant.LockInput();

			if(GameController.HasInstance)
			{
				GameController.Instance.OnBustersClear = null;
				GameController.Instance.Match3LevelStarted(false);
			}

			if(StorageController.HasInstance)
			{
				StorageController.Instance.SaveAll(true, false);
			}

			var coins = _rewards.Find((x) => x.type == SoftCurrencyType.Coins);
			var stars = _rewards.Find((x) => x.type == SoftCurrencyType.Stars);

			_rewardForLevelComplete = coins.count;
			_collectedCoinsCount = _rewardForLevelComplete;

			if(LevelLoadController.Match3Type != Match3Type.Safe)
			{
				HUDController.ResetProgress();
				HUDController.AddSlotToCollectPanel(14);
				HUDController.SetCollectPanelSlotData(14, _collectedCoinsCount);

				if(HUDController.Instance.ProgressPanel != null)
				{
					HUDController.Instance.ProgressPanel.SetGoalsText("BlastGameUI.Bonus");
				}
			}

			UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").CloseWindow();
			UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster").ButtonCloseAction();

			// The loop is stopped so it cannot open a failure window while leftover moves or time
			// are being spent.
			if(_timerSession)
			{
				StopCoroutine(_timerRoutineRef);
				_timerRoutineRef = null;

				if(LevelLoadController.Match3Type != Match3Type.Safe)
				{
					yield return StartCoroutine(ConvertLeftTimeToPowerups());
				}
			} else
			{
				StopCoroutine(_mainRoutineRef);
				_mainRoutineRef = null;

				if(LevelLoadController.Match3Type != Match3Type.Safe)
				{
					yield return StartCoroutine(ConvertLastMovesToPowerups());
				}
			}

			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 1f));
			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			AudioAssistant.Shot("YouWin", 0.5f);
			FieldCamera.Instance.HideField();
			SessionAssistant.Instance.EndSession();

			//LEADERBOARDS MENTION
			int levelNum = GameController.Instance.GetMatch3Level();
			SocialServices.PostLevelToLeaderBoard(levelNum);

			// A random photo fragment is unlocked only on levels that have the hidden-element
			// mini-logic, and only if one is available.
			if(miniLogics.Find(x => x is HiddenElemMiniLogic))
			{
				PhotoFragment fragment = GameController.Instance.Journal.GetRandomPhotoFragment();
				if(fragment != null)
				{
					GameController.Instance.Journal.UnlockPhotoFragment(fragment);
				}
			}

			// The coin reward becomes the base plus the bomb coins before achievements and the
			// window read it.
			coins.count = _collectedCoinsCount;

			if(LevelLoadController.Match3Type != Match3Type.Safe)
			{
				if(Achievements.HasInstance)
				{
					Achievements.Instance.TrackLevelComplete(levelNum);
					// If the rewards have no star entry, one horseshoe is tracked.
					Achievements.Instance.TrackCollectHorseshoe(stars == null ? 1 : stars.count);
					Achievements.Instance.TrackEarnGold(coins.count);
				}
			}

			var window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			window.SetData(_rewards, levelNum, _rewardForLevelComplete, _collectedCoinsCount  - _rewardForLevelComplete, _timerSession);

			window.OpenWindow();
		}

		/// <summary>
		/// Each batch spends at most one move per chip on the field. A move is spent even when no
		/// slot is found. Each new powerup gets a random radius of 1 to 3 and appears 0.6 s later.
		/// After a 1.1 s pause every bomb is detonated. Example: 40 moves and 25 chips give a batch
		/// of 25, a detonation, then a batch of 15.
		/// </summary>
		protected virtual IEnumerator ConvertLastMovesToPowerups()
		{
			while(!SessionAssistant.Instance.CanIWait())
			{
				yield return 0;
			}

			yield return StartCoroutine(CollapseAllPowerups());

			int count = 0;
			var wait_500 = new WaitForSeconds(1.1f);
			var wait_100 = new WaitForSeconds(0.1f);

			while(MovesCount > 0)
			{
				count = Mathf.Min(MovesCount, FieldAssistant.main.allChips.Count);
				while(count > 0)
				{
					count--;
					MovesCount -= 1;

					Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, false, false);
					if(slot)
					{
						AudioAssistant.Shot("CreateBomb", 0.5f);
						var eff = PoolManager.Instance.BombAppearEffect_Pool.GetObject().Spawn(null, slot.transform.position);
						eff.transform.position = slot.transform.position;

						StartCoroutine(AddPowerupWithDelay(slot.x, slot.y, UnityEngine.Random.Range(1, 4), 0.6f));
					}

					yield return wait_100;
				}

				yield return wait_500;
				yield return StartCoroutine(CollapseAllPowerups());
			}
		}

		/// <summary>
		/// Time is cut to whole seconds, and each powerup spends 5 of them; less than 1 second left
		/// counts as zero. Example: 23.7 s becomes 23, so the batch holds ceil(23 / 5) = 5
		/// powerups, leaving 18, 13, 8, 3 and finally 0.
		/// </summary>
		protected virtual IEnumerator ConvertLeftTimeToPowerups()
		{
			yield return StartCoroutine(CollapseAllPowerups());

			int count = 0;
			var wait_500 = new WaitForSeconds(1.1f);
			var wait_100 = new WaitForSeconds(0.1f);

			TimeLeft = (int)TimeLeft;
			while(TimeLeft > 0)
			{
				count = Mathf.Min(Mathf.CeilToInt(TimeLeft/5), FieldAssistant.main.allChips.Count);
				while(count > 0)
				{
					count--;
					TimeLeft = Mathf.Max(0, TimeLeft-5);

					if(TimeLeft < 1)
					{
						TimeLeft = 0;
					}

					Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, false, false);
					if(slot)
					{
						var eff = PoolManager.Instance.BombAppearEffect_Pool.GetObject().Spawn(null, slot.transform.position);
						eff.transform.position = slot.transform.position;

						StartCoroutine(AddPowerupWithDelay(slot.x, slot.y, UnityEngine.Random.Range(1, 4), 0.6f));
					}

					yield return wait_100;
				}

				yield return wait_500;
				yield return StartCoroutine(CollapseAllPowerups());
			}
		}

		/// <summary>
		/// The delay lets the spawn effect play before the powerup appears at the slot.
		/// </summary>
		protected virtual IEnumerator AddPowerupWithDelay(int x, int y, int radius, float delay)
		{
			yield return new WaitForSeconds(delay);
			FieldAssistant.main.AddPowerup(x, y, radius);
		}

		/// <summary>
		/// Repeats until no bombs remain, because detonations can leave further bombs on the board.
		/// Each round raises the event count, reorders the list by a random comparison and clears
		/// every combo flag. It then detonates the bombs one by one, 0.15 s apart. Entries already
		/// destroyed are skipped.
		/// </summary>
		protected virtual IEnumerator CollapseAllPowerups()
		{
			while(!SessionAssistant.Instance.CanIWait())
			{
				yield return 0;
			}

			var pws = FindBombs();
			while(pws.Count > 0)
			{
				SessionAssistant.EventCount++;

				pws.Sort((a, b) => Random.value > 0.5f ? 1 : 0);
				for(int i = 0; i < pws.Count; i++)
				{
					if(pws[i])
					{
						pws[i].powerupCombo = false;
					}
				}

				for(int i = 0; i < pws.Count; i++)
				{
					if(pws[i])
					{
						pws[i].DestroyChip();
						yield return new WaitForSeconds(0.15f);
					}
				}

				yield return new WaitForSeconds(0.1f);

				pws = FindBombs();
			}

			yield return StartCoroutine(Utils.WaitFor(() => SessionAssistant.Instance.CanIWait(), 0.1f));
		}

		/// <summary>
		/// Collects the chip of every bomb entry that still exists.
		/// </summary>
		List<Chip> FindBombs()
		{
			var pws = new List<Chip>();

			foreach(var b in FieldAssistant.main.allBombs)
			{
				if(b)
				{
					pws.Add(b.GetChip());
				}
			}

			return pws;
		}

		/// <summary>
		/// The source chip is told to cancel before it is dropped, and the GameController selection
		/// is cleared along with the local one.
		/// </summary>
		public void ClearSelectedBoosters()
		{
			_selectedBoosters.Clear();

			if (_selectedBoosterSourceChip != null)
			{
				_selectedBoosterSourceChip.HandleCancelSelection();
			}

			_selectedBoosterSourceChip = null;

			if (GameController.HasInstance)
			{
				GameController.Instance.ClearSelectedBoosters();
			}
		}

		/// <summary>
		/// The source chip is always replaced, so selecting without a source clears any earlier
		/// chip. A type already selected is not added again. Any running FUE is closed.
		/// </summary>
		public void SelectBooster(BoosterType type, IBoostApplierChip source = null)
		{
			_selectedBoosterSourceChip = source;

			if(!_selectedBoosters.Contains(type))
			{
				_selectedBoosters.Add(type);
			}

			if(GameController.HasInstance)
			{
				GameController.Instance.SelectBooster(type);

				if(FUEController.fueInProgress != null)
				{
					FUEController.fueInProgress.CloseFue();
				}
			}
		}

		/// <summary>
		/// Removes one entry; SelectBooster keeps the entries unique, so this clears the type.
		/// </summary>
		public void DeselectBooster(BoosterType type)
		{
			_selectedBoosters.Remove(type);

			if(GameController.HasInstance)
			{
				GameController.Instance.DeselectBooster(type);

				if(FUEController.fueInProgress != null)
				{
					FUEController.fueInProgress.CloseFue();
				}
			}
		}

		public bool IsBoosterSelected(BoosterType type)
		{
			return _selectedBoosters.Contains(type);
		}

		/// <summary>
		/// Starts the win sequence without checking IsComplete; the _finished guard in
		/// FinishLevelRoutine still prevents a second run.
		/// </summary>
		public void SetComplete()
		{
			StartCoroutine(FinishLevelRoutine());
		}
	}
}
