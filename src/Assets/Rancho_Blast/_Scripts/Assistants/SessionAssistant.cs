/*
 * Runs one match-3 play session: it starts the session, pauses it, continues it and ends it. Each
 * start replaces the shared static CollectLevelLogic with a new component on this object and may
 * start a tutorial for the level. Running effects raise and lower the integer counters animate,
 * matching, gravity, processing and transporting, and the CanI… predicates read those counters to
 * decide when moves, falling, hints or the final check may go ahead. Setting MovesCount publishes
 * the change, records unused moves and then runs any queued next-move actions. Hint coroutines
 * find connected groups of slots, mark them for flashing or booster previews, and may shuffle the
 * board when no group exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Core;

namespace Match3Engine 
{
    public class SessionAssistant : MonoSingleton<SessionAssistant>
    {
        public static event Action OnEventCountWasChanged;

        public static event Action OnMovesCountWasChanged;

        public static event Action OnCompletedMove;

        public static event Action OnSessionStart;

        public static event Action OnNextSessionStart;

        public static event Action OnLogicInitialized;

        public static event Action<int> OnLevelWasStartedFirstTime; 

        public int CannonShotsCount { get; set; }

        public int IapDepositsOnSessionStart { get; private set; }

        public class Solution
        {
            public int count;
            public int potencial;
            public int id;
            public int x;
            public int y;

            public bool v;
            public bool h;
            public int posV;
            public int negV;
            public int posH;
            public int negH;
        }

        public class BombSolution: Solution
        {
            public Slot[] slots;
        }

        /// <summary>
        /// Static, so it outlives any one session; each object in it is destroyed, and the list
        /// cleared, near the end of StartSessionRoutine, after the new logic is initialized.
        /// </summary>
        public static List<GameObject> ObjectsToDestroyOnSessionStart = new List<GameObject>();

        public class Move
        {
            public int fromX;
            public int fromY;
            public int toX;
            public int toY;
            public Solution solution;
            public int potencial;
            public bool powerup;
        }

        [HideInInspector]
        public bool showHint = true;

        /// <summary>
        /// Static and replaced on every session start; the static getters below return 0 while it
        /// is null.
        /// </summary>
        public static CollectLevelLogic logic;
        public static FUEController fue;

        /// <summary>
        /// Each caller raises this while its effect runs and lowers it afterwards. Any nonzero
        /// value blocks CanIBlast, CanISeachSolutions, CanIWait and CanIFinish.
        /// </summary>
        [HideInInspector]
        public int animate = 0;

        /// <summary>
        /// BoosterBase.LineExplodeRoutine holds this above zero while a line sweep runs. A nonzero
        /// value blocks CanIAnimate, CanIWait and CanIFinish, and it blocks CanIGravity unless
        /// gravity is already positive.
        /// </summary>
        [HideInInspector]
        public int matching = 0;

        [HideInInspector]
        public int gravity = 0;

        /// <summary>
        /// Only CanIFinish reads this.
        /// </summary>
        [HideInInspector]
        public int processing = 0;

        [HideInInspector]
        public int changes = 0;

        /// <summary>
        /// Only CanIBlast reads this.
        /// </summary>
        [HideInInspector]
        public int transporting = 0;

        /// <summary>
        /// GetMovementID pre-increments this, so the first id after Reset is 1.
        /// </summary>
        [HideInInspector] 
        public int lastMovementId = 0;

        [HideInInspector]
        public bool isPlaying = false;

        [HideInInspector]
        public int usedGoldValue = 0;

        [HideInInspector]
        public int coinsSpent = 0;

        bool _isAnalyticsSent;
        bool _isTutorialTry;

        List<BoosterType> _purchasedBoosters = new List<BoosterType>();
        Queue<Action> _nextMoveQueue = new Queue<Action>();
        /// <summary>
        /// Holds the last MovesCount set while the level was incomplete, so it stays at the count
        /// left when completion happened.
        /// </summary>
        int _unusedMovesCount;

        /// <summary>
        /// Edge-trigger flag for FixedUpdate, so OnCompletedMove fires once per transition rather
        /// than on every physics step.
        /// </summary>
        bool _isMoveCompleted;
        
        public static int MovesCount 
        { 
            get
            { 
                return logic != null ? logic.MovesCount : 0;
            } 
            // The setter needs logic to exist. It stores the value first, so
            // OnMovesCountWasChanged handlers read the new count.
            set
            {                
                logic.MovesCount = value;
                EventHelper.SafeCall(OnMovesCountWasChanged);

                if (!logic.IsComplete)
                {
                    MonoSingleton<SessionAssistant>.Instance._unusedMovesCount = value;
                }

                var instance = MonoSingleton<SessionAssistant>.Instance;
                // Count is checked again on each pass, so an action that enqueues another action
                // has it run in this same drain. Null entries are dropped.
                while (instance._nextMoveQueue.Count > 0)
                {
                    Action action = instance._nextMoveQueue.Dequeue();
                    if (action != null)
                        action();
                }
            } 
        }

        public static int EventCount
        {
            get
            {
                return logic != null ? logic.EventCount : 0;
            }
            set
            {
                logic.EventCount = value;
                EventHelper.SafeCall(OnEventCountWasChanged);
            }
        }

        public static float TimeLeft
        {
            get
            {
                // Unity's bool conversion treats a destroyed component as false, as well as null.
                if (logic)
                {
                    return logic.TimeLeft;
                }
                return 0;
            }
        }

        public static bool IsPlaying
        {
            // False when there is no singleton instance.
            get { return MonoSingleton<SessionAssistant>.Instance && MonoSingleton<SessionAssistant>.Instance.isPlaying; }
        }

        public static bool IsFueActive
        {
            // True only when the stored tutorial is the one currently in progress and it is being
            // displayed.
            get { return fue != null && FUEController.fueInProgress == fue && fue.IsFueDisplayed; }
        }

        public List<BoosterType> PurchasedBoosters
        {
            get { return _purchasedBoosters; }
        }

        public bool IsTutorialTry
        {
            get { return _isTutorialTry; }
        }

        public int UnusedMovesCount
        {
            get { return _unusedMovesCount; }
        }

        /// <summary>
        /// Clears all per-session state, does nothing if there is no instance, and leaves isPlaying
        /// set to true. The old logic gets ResetAll before it is destroyed. Queued next-move
        /// actions are dropped without running.
        /// </summary>
        public static void Reset()
        {
            if (MonoSingleton<SessionAssistant>.Instance == null)
                return;

            MonoSingleton<SessionAssistant>.Instance.animate = 0;
            MonoSingleton<SessionAssistant>.Instance.gravity = 0;
            MonoSingleton<SessionAssistant>.Instance.matching = 0;
            MonoSingleton<SessionAssistant>.Instance.processing = 0;
            MonoSingleton<SessionAssistant>.Instance.changes = 0;
            MonoSingleton<SessionAssistant>.Instance.transporting = 0;
            MonoSingleton<SessionAssistant>.Instance.lastMovementId = 0;
            MonoSingleton<SessionAssistant>.Instance.usedGoldValue = 0;
            MonoSingleton<SessionAssistant>.Instance.coinsSpent = 0;
            MonoSingleton<SessionAssistant>.Instance._isAnalyticsSent = false;
            MonoSingleton<SessionAssistant>.Instance._purchasedBoosters.Clear();
            MonoSingleton<SessionAssistant>.Instance._nextMoveQueue.Clear();
            MonoSingleton<SessionAssistant>.Instance._isTutorialTry = false;
            MonoSingleton<SessionAssistant>.Instance.CannonShotsCount = 0;

            MonoSingleton<HUDController>.Instance.EnergyBar.Value = 0;

            if (logic)
            {
                logic.ResetAll();
                Destroy(logic);
            }
            MonoSingleton<SessionAssistant>.Instance.isPlaying = true;

            if (MonoSingleton<StorageController>.Instance)
            {
                MonoSingleton<StorageController>.Instance.IAPHistory.ClearBeforeLevels();
            }
        }

        public static void AnimateForSeconds(float sec)
        {
            // The coroutine runs on the singleton, so overlapping calls stack. For example, 1 s
            // calls at t=0 and t=0.5 keep animate above zero until t=1.5.
            MonoSingleton<SessionAssistant>.Instance.StartCoroutine(AnimateForSecondsRoutine(sec));
        }

        private static IEnumerator AnimateForSecondsRoutine(float sec)
        {
            MonoSingleton<SessionAssistant>.Instance.animate++;
            yield return new WaitForSeconds(sec);
            MonoSingleton<SessionAssistant>.Instance.animate--;
        }

        private void Start()
        {
            if (MonoSingleton<StorageController>.Instance != null)
            {
                // A one-time snapshot taken when the component starts, not refreshed on later
                // sessions.
                IapDepositsOnSessionStart = MonoSingleton<StorageController>.Instance.IAPHistory.GetTotalDepositsCount();
            }
        }

        private void FixedUpdate()
		{
			// Example: after a swap animate rises. When all counters fall back to 0 with moves
			// left, this fires OnCompletedMove once, and the flag re-arms as soon as CanIBlast
			// turns false again.
			if (CanIBlast() && !_isMoveCompleted)
			{
				_isMoveCompleted = true;

				EventHelper.SafeCall(OnCompletedMove);
			}

			if (!CanIBlast())
			{
				_isMoveCompleted = false;
			}
		}

		// Запустить логику сессии
		public void StartSession()
		{
		    GameController.PreviousLevelCompleted = false;

			if (MonoSingleton<AudioManager>.HasInstance)
			{
				AudioAssistant.SwitchSound(MonoSingleton<AudioManager>.Instance.IsSoundOn());
				AudioAssistant.SwitchMusic(MonoSingleton<AudioManager>.Instance.IsMusicOn());
			}
			
			ControlAssistant.UnlockInput(true);

			// Stops the previous session's hint routines and any unfinished StartSessionRoutine
			// before the new one starts. The calls after it run at once, before the routine's 0.5
			// s wait ends.
			StopAllCoroutines();


			StartCoroutine(StartSessionRoutine());
            
            if (RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance)
            {
                RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackLevelStarted();
            }

			if (GameController.Instance) 
            {
				GameController.Instance.Match3LevelStarted (true);
				StorageController.Instance.SaveAll(true, false);
			}

			HUDController.RefreshBoosterButtons ();

            if (PassersController.HasInstance)
            {
                PassersController.Instance.RemoveSpawnFully();
            }
		}

		// Корутина запуска
		IEnumerator StartSessionRoutine()
		{
			isPlaying = true;
			// Stays 0 when no GameController exists.
			int levelNum = 0;
			if (MonoSingleton<GameController>.HasInstance) 
            {
				levelNum = MonoSingleton<GameController>.Instance.GetMatch3Level ();
			}

            HUDController.ResetToInitialState();

            // The old logic's coroutines are stopped before Destroy, because Destroy takes effect
            // only at the end of the frame.
            if (logic) 
			{
				logic.StopAllCoroutines ();
				Destroy (logic);
			}
            yield return new WaitForSeconds(0.5f);

            logic = gameObject.AddComponent<CollectLevelLogic>();
            logic.Initialize(FieldAssistant.main.fieldData);
            
            EventHelper.SafeCall(OnLogicInitialized);

            // FUEController.fues maps a level number to a factory that takes this gameObject.
            if (FUEController.fues.ContainsKey(levelNum))
            {
                fue = FUEController.fues[levelNum](gameObject);
                fue.StartTutor();
                _isTutorialTry = true;
            }

            HUDController.SetLevelNum(levelNum);
            HUDController.SetMovesCount(MovesCount);

            ControlAssistant.UnlockInput(false);

            // The chip hint waits on CanIWait with a 5 s value, and the booster hint first waits 1
            // s.
            _chipsHintRoutine = StartCoroutine(ShowingHintRoutine());
            _boosterHintRoutine = StartCoroutine(ShowBustersHintRoutine(1f));

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("StartSession: New Session Started");
            }

            // Fires only when the level differs from the last one started. Example:
            // LastLevelStarted 7 and starting 8 saves 8 and raises the event with 8; restarting 8
            // does neither.
            if (StorageController.HasInstance && StorageController.Instance.Progress.LastLevelStarted != levelNum)
            {
                StorageController.Instance.Progress.LastLevelStarted = levelNum;
                StorageController.Instance.SaveAll(true, true);
                if (OnLevelWasStartedFirstTime != null)
                    OnLevelWasStartedFirstTime(levelNum);
            }

			foreach (var obj in ObjectsToDestroyOnSessionStart) {
				Destroy (obj);
			}
            ObjectsToDestroyOnSessionStart.Clear();

			EventHelper.SafeCall(OnSessionStart);
			EventHelper.SafeCall(OnNextSessionStart);
			// One-shot: subscribers run on the next session start only and are then dropped.
			OnNextSessionStart = null;
		}

        Coroutine _chipsHintRoutine;
        Coroutine _boosterHintRoutine;
        Coroutine _boosterComboHintRoutine;
		
		/// <summary>
		/// Does not stop coroutines, so pending hint routines can still run while paused.
		/// </summary>
		public void PauseSession()
		{
			isPlaying = false;

			MonoSingleton<HUDController>.Instance.resetBoosterButtons();

			ControlAssistant.LockInput();
        }

        /// <summary>
        /// Needs logic to exist, because SoftRestart is called on it unguarded.
        /// </summary>
        public void ContinueSession() 
        {
            isPlaying = true;
            logic.SoftRestart();

            MonoSingleton<FieldCamera>.Instance.ShowField();
            ControlAssistant.UnlockInput(true);

            if (GameController.HasInstance)
            {
                GameController.Instance.Match3LevelStarted(true);
            }

            HUDController.HideAlice(true);
            HUDController.HideAlice(false);
            HUDController.HideInventory();
			HUDController.ShowHUD ();
			((HUDController.GetEnergyBar() as UICannonEnergyBarBoosterElement)).UpdateBar ();
		}

		// Завершить логику сессии
		public void EndSession()
		{		    
		    // Analytics are sent first, while the session state is still intact.
		    TrySendAnalytics();

			isPlaying = false;
			MonoSingleton<HUDController>.Instance.resetBoosterButtons();
			ControlAssistant.LockInput();
			FieldAssistant.main.RemoveField();
			// Also stops the hint routines and any pending AnimateForSeconds decrements.
			StopAllCoroutines();

		    MonoSingleton<GameController>.Instance.ClearPurchasedPrelevelBoosters();
		}

	    public void TrySendAnalytics()
	    {
	        // Sends at most once until Reset clears the flag. Exceptions are swallowed, and the
	        // flag stays false after one, so a later call tries both tracking calls again.
	        if (_isAnalyticsSent)
	        {
	            return;
	        }

	        try
	        {
                MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackLevelAttempts();
                MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackLevelSetup();
	            _isAnalyticsSent = true;
	        }
	        catch
	        {
                
            }
	    }

		public bool CanIAnimate() // Проигрывание анимации взрыва, ходов
		{
			return gravity == 0 && matching == 0;
		}

		public bool CanIBlast() // Разрешено ходить
		{
			// Also requires moves left, read through the static MovesCount, which is 0 when there
			// is no logic.
			return (animate == 0) && (gravity == 0) && (transporting == 0) && (SessionAssistant.MovesCount > 0);
		}
		
		public bool CanISeachSolutions() // Можно искать возможные ходы
		{
			return animate == 0;
		}

		public bool CanIGravity() // Можно опускать фишки
		{
			// A positive gravity count keeps this true, so falling that has started continues even
			// while animate or matching is nonzero.
			return ((animate == 0) && (matching == 0)) || gravity > 0;
		}

		public bool CanIWait() // Можно проверять ожидание
		{
			return (animate == 0) && (matching == 0) && (gravity == 0);
		}

		// Проверка выполненных действий
		public bool CanIFinish() // Можно ли запускать итоговую проверку и переходить в режим удачи, ожидания, конца игры
		{
			// The strictest gate, and the only one that also checks processing.
			return (animate == 0) && (matching == 0) && (gravity == 0) && (processing == 0);
		}

        /// <summary>
        /// Returns false for a locked slot, a missing chip, or a chip that is matching or has
        /// lockSwap set. With simple set, only the "Berry" chip type passes, and
        /// withoutTransporters is passed through to IsSlotLocked.
        /// </summary>
        public static bool IsChipFree(Slot slot, bool simple = false, bool withoutTransporters = false)
		{
			if (IsSlotLocked(slot, withoutTransporters))
				return false;
			
		    if (!slot.GetChip() || slot.GetChip().matching || slot.GetChip().lockSwap)
			{
				return false;
			}

		    if (simple && slot.GetChip().chipType != "Berry")
		    {
		        return false;
            }

			return true;
		}

        /// <summary>
        /// The slot's own locked flag, or a positive block, lockchip or honey value at its
        /// coordinates, locks it. Transporter cells count as locked only when withoutTransporters
        /// is true.
        /// </summary>
        public static bool IsSlotLocked(Slot slot, bool withoutTransporters = false)
        {
			if (slot.locked)
				return true;		

			Field field = FieldAssistant.main.@field;
			if ((field.blocks[slot.x, slot.y] > 0))			
				return true;
			
			if (field.lockchip[slot.x, slot.y] > 0) 			
				return true;
			
			if (field.honey[slot.x, slot.y] > 0)			
				return true;

            if (withoutTransporters && field.transporters[slot.x, slot.y] > 0)
                return true;

			return false;
		}

        /// <summary>
        /// withLocked skips both the slot lock check and the chip's lockReplace, but a matching
        /// chip is still refused. Here simple uses Utils.IsSimpleChip rather than the "Berry" test.
        /// </summary>
        public static bool CanReplaceChip(Slot slot, bool simple = false, bool withoutTransporters = false, bool withLocked = false)
        {
            Chip chip = slot.GetChip();

            if (!chip)
                return false;

            if (!withLocked && IsSlotLocked(slot, withoutTransporters))
                return false;

            bool cantReplace = chip.lockReplace && !withLocked;

            if (cantReplace || chip.matching)
                return false;

            if (simple && !Utils.IsSimpleChip(chip.chipType))
                return false;

            return true;
        }

		public int GetMovementID()
		{
			lastMovementId++;
			return lastMovementId;
		}

        private IEnumerator ShowingHintRoutine()
        {
            float delay = 5f;
            // After Utils.WaitFor, this polls every frame until CanIWait holds, so the hint never
            // appears during a cascade. It shows one hint and ends; RestartHint starts it again.
            yield return StartCoroutine(Utils.WaitFor(() => CanIWait() , delay));
            while (!CanIWait()) {
                yield return 0;
            }

            ShowChipsHint();

        }

        /// <summary>
        /// Scans columns, then rows. Slots that are missing, locked, or already in a found way are
        /// skipped, so each slot belongs to at most one way.
        /// </summary>
        private List<List<Slot>> FindAllWays()
        {
            List<Slot> foundedSlots = new List<Slot>();
            Field currField = FieldAssistant.main.field;
            
            var allWays = new List<List<Slot>>();

            for (int x = 0; x < currField.width; x++)
            {
                for (int y = 0; y < currField.height; y++)
                {
                    Slot slot = FieldAssistant.main.GetSlot(x, y);

                    if (slot && !foundedSlots.Contains(slot) && !slot.GetLock())
                    {
                        var way = slot.FindWayForSlot();
                        if (way != null)
                        {
                            allWays.Add(way);
                            foundedSlots.AddRange(way);
                        }
                    }
                }
            }

            // A side effect: an empty result starts the shuffle routine, and either hint caller
            // can trigger it.
            if (allWays.Count <= 0) 
            {
                StartCoroutine (RestartFindRoutine());
            }

            return allWays;
        }

		IEnumerator RestartFindRoutine(){
			// No shuffle happens while any bomb or rainbow is on the field.
			if (FieldAssistant.main.allBombs.Count > 0 || FieldAssistant.main.allRainbows.Count > 0) {
				yield break;
			}

			ControlAssistant.LockInput();
			yield return MyShuffleRoutine ();
			ControlAssistant.UnlockInput (false);

			// Restarting the hints searches again, so another shuffle follows if there are still
			// no ways.
			RestartHint ();
		}

		// Кастомный шафл
		IEnumerator MyShuffleRoutine()
		{
			var sc = FieldAssistant.main.allSlotsForChip;
			var rand = 0;

			// Random.Range with int arguments excludes its maximum, so rand falls in 0..i; for
			// example, i=3 gives 0–3. The pair is swapped only when both chips exist and both are
			// free "Berry" chips, and rand == i swaps a chip with itself.
			for (int i = 0; i < sc.Count; ++i) 
			{
				rand = UnityEngine.Random.Range(0, i + 1);
				if (sc[i].chip && sc[rand].chip && IsChipFree(sc[i].slot, true) && IsChipFree(sc[rand].slot, true)) {
					AnimationAssistant.main.SwapTwoItemNow(sc[i].chip, sc[rand].chip);
				}
			}

			yield return new WaitForSeconds(1f);
		}

		IEnumerator ShowComboBustersHintRoutine()
		{
			Field currField = FieldAssistant.main.field;
			var slotsInWays = new List<Slot>();
			while (!CanIWait()) {
				yield return 0;
			}

			for (int x = 0; x < currField.width; x++) {
				for (int y = 0; y < currField.height; y++) {
					Slot slot = FieldAssistant.main.GetSlot(x, y);

					// Gathers every slot that lies in some bomb-powerup way; each bomb then shows
					// its combo hint only if its own slot is in that set.
					if (slot && !slotsInWays.Contains(slot) && !slot.GetLock())
					{
						var way = slot.FindWayForPowerup(Chip.PowerupType.Bomb);
						if (way != null)
						{
							slotsInWays.AddRange(way);
						}
					}
				}
			}

			foreach (BombBase bmb in FieldAssistant.main.allBombs) {
				bmb.comboHintShow = slotsInWays.Contains (bmb.GetChip ().parentSlot.slot);
			}
		}

		/// <summary>
		/// Also ends the combo routine; ShowBustersHintRoutine starts it again. Here the booster
		/// hint restarts with no delay.
		/// </summary>
		public void RestartHint(){
			StopAllChipsHint ();
			StopRoutine (_boosterHintRoutine);
			StopRoutine (_chipsHintRoutine);
			StopRoutine (_boosterComboHintRoutine);
			_boosterHintRoutine = StartCoroutine (ShowBustersHintRoutine());
			_chipsHintRoutine = StartCoroutine (ShowingHintRoutine());
		}

		void StopRoutine(Coroutine routine)
		{
			if (routine != null) {
				StopCoroutine (routine);
			}
		}

		void StopAllChipsHint()
		{
			foreach (Chip poc in FieldAssistant.main.allChips) {
				poc.StopFlashing ();
			}
		}

		private IEnumerator ShowBustersHintRoutine(float delay = 0f)
		{
			if (delay > 0) {
				yield return new WaitForSeconds (delay);
			}

			yield return StartCoroutine (Utils.WaitFor (() => CanIWait(), 0.3f));
			
			ShowWayForBoosterHint ();
			_boosterComboHintRoutine = StartCoroutine(ShowComboBustersHintRoutine ());
		}

		private void ShowWayForBoosterHint()
		{
			var allWays = FindAllWays();
			
			if(allWays.Count <= 0)
			{
				return;
			}

			var chips = FieldAssistant.main.allChips;
            // Clears every preview with -1 first, so chips that left a way lose a stale sprite.
            for (int i = 0; i < chips.Count; i++)
            {
                if (chips[i] && chips[i].bombHint)
                    chips[i].bombHint.SetSpriteByPowerup(-1);
            }
			
			foreach (var way in allWays)
			{
				// Chips marked discountedInBoostWays are removed before the way's length selects
				// the powerup type. A result of 0 or less shows nothing for that way.
				way.RemoveAll(s => s.GetChip().discountedInBoostWays);
				int powerup = FieldAssistant.main.GetBonusExploidTypeForWayCount(way.Count);
				if (powerup > 0) {
					foreach (var slot in way) {
						Chip chip = slot.GetChip();
						if (chip && !chip.discountedInBoostHints)
                            chip.bombHint.SetSpriteByPowerup(powerup);
					}
				}
			}
		}

		private void ShowChipsHint()
		{
			if (!showHint) return;
			var allWays = FindAllWays();
			
			if(allWays.Count <= 0)
			{
				return;
			}
			// The int Range excludes its maximum, so any way index from 0 to Count-1 can be
			// picked.
			var way = allWays[UnityEngine.Random.Range(0, allWays.Count)];

            foreach (var slot in way)
            {
                Chip chip = slot.GetChip();
                if (chip)
                    chip.Flashing(EventCount);
            }
		}

        public void TrackPurchasedBooster(BoosterType type, int amount)
        {
            // Adds one entry per unit, so an amount of 3 adds three entries and 0 or less adds
            // none.
            for (int i = 0; i < amount; i++)
            {
                _purchasedBoosters.Add(type);
            }
        }

        public void AddNextMoveAction(Action act)
        {
            // Runs, in FIFO order, on the next MovesCount assignment. Reset drops it.
            _nextMoveQueue.Enqueue(act);
        }

        public void SelectBoosterChip(IBoostApplierChip booster) {
			// Picking the current source chip again deselects it; otherwise the new booster is
			// highlighted and handed to logic.
			if (SessionAssistant.logic.SelectedBoosterSourceChip == booster) {
				MonoSingleton<HUDController>.Instance.resetBoosterButtons ();
				return;
			}
			booster.HandleSelection ();
			BoosterType type = booster.GetConnectedBooster ();
			HUDController.BlurSlots ();
			HUDController.SelectBooster (type);
			SessionAssistant.logic.SelectBooster (type, booster);
		}
    }
}
