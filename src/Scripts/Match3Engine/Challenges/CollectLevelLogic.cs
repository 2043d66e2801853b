/*
 * Runs a level whose goal is collecting. Initialize turns each goal in the level data, each
 * DIAMONDS ground on the field, and hidden-element or lizard mini logics into CollectingTask
 * entries, then registers the main ones as HUD panel slots. Collect routes an item to the first
 * unfinished task with its id and runs that task's coroutine on this MonoBehaviour. Main tasks
 * report progress to the HUD through OnUpdate and completion through OnComplete; completion starts
 * the finish routine once all main tasks and mini logics are done. The class also builds the
 * temporary objects that fly to the panel, and opens the out-of-moves or time-up window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Match3Engine
{
    public class CollectLevelLogic : LevelLogic
    {
        /// <summary>
        /// Static switch read by PanelCollectingTask. When it is false, collected items skip the
        /// flight and only the slot effect plays.
        /// </summary>
        public static bool canFlyChip = true;

        public List<CollectingTask> TaskList { get; private set; }

        public override bool IsPlaying { get { return true; } }
        /// <summary>
        /// Uses CompleteProcces, which counts only items that have arrived, so the level ends only
        /// after every main task's flights have landed. Tasks that are not main are ignored here.
        /// </summary>
        public override bool IsComplete
        {
            get
            {
                for (int i = 0; i < TaskList.Count; i++)
                {
                    if (TaskList[i].Main && !TaskList[i].CompleteProcces)
                    {
                        return false;
                    }
                }
                return IsAllMiniLogicsComplete();
            }
        }
        /// <summary>
        /// Checks every task, main or not, by Complete. Complete counts a collect as soon as it
        /// starts, before any flight ends.
        /// </summary>
        public bool IsCompleteWithoutFly
        {
            get { return TaskList.TrueForAll(task => task.Complete); }
        }

        private void Awake()
        {
            // The list is created in Awake, so AddTask and Initialize must run after Awake.
            TaskList = new List<CollectingTask>();
        }

        private void OnDestroy()
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited. Dispose clears
            // each task's event subscribers.
            for (int i = TaskList.Count - 1; 0 <= i; i--)
            {
                TaskList[i].Dispose();
                TaskList.RemoveAt(i);
            }
        }

        public void AddTask(CollectingTask task)
        {
            // Only main tasks are wired to the HUD and the finish check; other tasks, such as
            // TargetHiddenTask, are just stored.
            if (task.Main)
            {
                task.OnUpdate += OnTaskUpdate;
                task.OnComplete += OnTaskComplete;
            }
            TaskList.Add(task);
        }

        public void RemoveTask(CollectingTask task)
        {
            if (task.Main)
            {
                task.OnUpdate -= OnTaskUpdate;
                task.OnComplete -= OnTaskComplete;
            }
            TaskList.Remove(task);
        }

        public CollectingTask GetTask(int target)
        {
            CollectingTask outTask = null;
            // Returns the first task with this id, or null; the loop stops once one is found.
            for (int i = 0; outTask == null && i < TaskList.Count; i++)
            {
                if (TaskList[i].TargetId == target)
                {
                    outTask = TaskList[i];
                }
            }
            return outTask;
        }

        public List<CollectingTask> GetMainTaskList()
        {
            List<CollectingTask> outTask = new List<CollectingTask>();
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].Main)
                {
                    outTask.Add(TaskList[i]);
                }
            }
            return outTask;
        }

        private void OnTaskUpdate(CollectingTask task)
        {
            // Pushes collected/need to the slot for this id. It fires on every Collected or Need
            // assignment, not only on changes.
            HUDController.SetCollectPanelSlotData(task.TargetId, task.Collected, task.Need);
        }

        private void OnTaskComplete(CollectingTask task)
        {
            // Unsubscribed after the first completion, so later Collected changes on this task no
            // longer reach the HUD through here.
            if (task.Main)
            {
                task.OnUpdate -= OnTaskUpdate;
                task.OnComplete -= OnTaskComplete;
            }
            // The IsFinished guard keeps the finish coroutine from starting twice when several
            // tasks complete.
            if (IsComplete && !IsFinished)
            {
                StartCoroutine(FinishLevelRoutine());
            }
        }

        /// <summary>
        /// With a prefab name, uses that item and lifts its sprite to sorting order 300. Otherwise
        /// it tries a CollectChip_&lt;id&gt; item and falls back to a sprite copy of data.item. The
        /// position comes from bornPos if set, or from the item.
        /// </summary>
        public static GameObject CreateCollectChip(CollectItemData data)
        {
            GameObject go = null;
            
            // с префабами
            if (!string.IsNullOrEmpty(data.prefabName))
            {
                go = ContentAssistant.main.GetItem(data.prefabName);

                SpriteRenderer sr = go.GetComponentInChildren<SpriteRenderer>();
                if (sr)
                {
                    sr.sortingOrder = 300;
                }
            }
            // без префабов
            else
            {
                go = ContentAssistant.main.GetItem(string.Format("CollectChip_{0}", data.id));
                if (go == null)
                {
                    go = CreateCollectChip(data.item);
                }
                // Applies to both the loaded CollectChip_ item and the sprite copy.
                if (data.copyItemLocalScale)
                {
                    go.transform.localScale = data.item.localScale;
                }
            }

            if (data.bornPos != null)
            {
                go.transform.position = data.bornPos.Value;
            }
            else
            {
                go.transform.position = data.item.position;
            }
            return go;
        }

        /// <summary>
        /// Copies only the sprite, color, position and scale into a new object on the Match3Field
        /// layer. Returns null when the chip has no SpriteRenderer in its hierarchy.
        /// </summary>
        public static GameObject CreateCollectChip(Transform chip)
        {
            SpriteRenderer originSR = chip.GetComponentInChildren<SpriteRenderer>();
            if (originSR != null)
            {
                GameObject tempChip = new GameObject("Chip_Clone");
                SpriteRenderer sr = tempChip.AddComponent<SpriteRenderer>();
                tempChip.layer = LayerMask.NameToLayer("Match3Field");
                sr.sortingOrder = 300;
                sr.color = originSR.color;
                sr.sprite = originSR.sprite;
                tempChip.transform.position = chip.transform.position;
                tempChip.transform.localScale = chip.transform.localScale;

                return tempChip;
            }
            return null;
        }

        /// <summary>
        /// The first task with this id that is not Complete gets the item, so of two tasks sharing
        /// an id, the second receives items once the first is done. Returns false when no task
        /// wants the item.
        /// </summary>
        public override bool Collect(CollectItemData data)
        {
            for(int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].TargetId == data.id && !TaskList[i].Complete)
                {
                    StartCoroutine(TaskList[i].CollectAction(data));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if any task has this id, whatever its completion state.
        /// </summary>
        public bool CollectionItem(int id)
        {
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].TargetId == id)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            // Each present goal field yields one task with a fixed target id and its total as the
            // need.
            if (fd.collectToy1 != null)
            {
                AddTask(new PanelCollectingTask(50, fd.collectToy1.total));
            }
            if (fd.collectToy2 != null)
            {
                AddTask(new PanelCollectingTask(51, fd.collectToy2.total));
            }
            if (fd.collectToy3 != null)
            {
                AddTask(new PanelCollectingTask(52, fd.collectToy3.total));
            }
            if (fd.collectToy4 != null)
            {
                AddTask(new PanelCollectingTask(53, fd.collectToy4.total));
            }
            if (fd.collectToy5 != null)
            {
                AddTask(new PanelCollectingTask(54, fd.collectToy5.total));
            }
            if (fd.collectToy6 != null)
            {
                AddTask(new PanelCollectingTask(55, fd.collectToy6.total));
            }

            if (fd.collectSlice1 != null)
            {
                AddTask(new PanelCollectingTask(70, fd.collectSlice1.total));
            }
            if (fd.collectSlice2 != null)
            {
                AddTask(new PanelCollectingTask(71, fd.collectSlice2.total));
            }
            if (fd.collectSlice3 != null)
            {
                AddTask(new PanelCollectingTask(72, fd.collectSlice3.total));
            }
            if (fd.collectSlice4 != null)
            {
                AddTask(new PanelCollectingTask(73, fd.collectSlice4.total));
            }

            if (fd.carryChips != null)
            {
                AddTask(new PanelCollectingTask(8, fd.carryChips.total));
            }
            // Chip goals use their colorId as the target. The order of these checks is the order
            // in which tasks are added and slots registered.
            if (fd.collectChip3 != null)
            {
                AddTask(new PanelCollectingTask(fd.collectChip3.colorId, fd.collectChip3.count));
            }
            if (fd.collectChip2 != null)
            {
                AddTask(new PanelCollectingTask(fd.collectChip2.colorId, fd.collectChip2.count));
            }
            if (fd.collectChip1 != null)
            {
                AddTask(new PanelCollectingTask(fd.collectChip1.colorId, fd.collectChip1.count));
            }
            if (fd.collectLocks != null)
            {
                AddTask(new PanelCollectingTask(30, fd.collectLocks.need));
            }
            if (fd.collectBlisters != null)
            {
                AddTask(new PanelCollectingTask(26, fd.collectBlisters.need));
            }
            if (fd.collectStones != null)
            {
                AddTask(new PanelCollectingTask(28, fd.collectStones.need));
            }
            if (fd.collectGoodsKit != null)
            {
                AddTask(new PanelCollectingTask(18, fd.collectGoodsKit.need));
            }
            if (fd.collectBeehives != null)
            {
                AddTask(new PanelCollectingTask(22, fd.collectBeehives.need));
            }

            // Counts every cell whose ground name contains DIAMONDS. Example: three such cells
            // across all lines give one task with need 3; none gives no task.
            int need = 0;
            // считаем количество кристаллов
            foreach (Match3Level.LineData lineData in fd.lines)
            {
                foreach (Match3Level.CellData cellData in lineData.cells)
                {
                    if (!string.IsNullOrEmpty(cellData.ground) && cellData.ground.IndexOf("DIAMONDS") != -1)
                    {
                        need++;
                    }
                }
            }
            if (0 < need)
            {
                AddTask(new PanelCollectingTask(12, need));
            }

            // Only HiddenElemMiniLogic and LizardMiniLogic add tasks; other mini logics are
            // skipped.
            if (miniLogics.Count > 0)
            {
                foreach (LevelMiniLogic mini in miniLogics)
                {
                    if (mini is HiddenElemMiniLogic)
                    {
                        AddTask(new PhotopartPanelCollectingTask(11, (mini as HiddenElemMiniLogic).NeedCollectCount));
                    }
                    else if (mini is LizardMiniLogic)
                    {
                        AddTask(new PanelCollectingTask(15, (mini as LizardMiniLogic).NeedCollectCount));
                    }
                }
            }

            // Slots are registered after all tasks exist, each with the task's need as its goal.
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].Main)
                {
                    HUDController.AddSlotToCollectPanel(TaskList[i].TargetId, TaskList[i].Need);
                }
            }
        }

        /// <summary>
        /// Pauses the session and waits for the field to hide. It then fills the window with the
        /// main tasks, the fail count, and whether any timer bombs remain.
        /// </summary>
        protected override IEnumerator NoMovesRoutine()
        {
            MonoSingleton<SessionAssistant>.Instance.PauseSession();

            yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());

            UIOutOfMovesWindow window = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
            window.SetData(GetMainTaskList(), _failsCount, FieldAssistant.main.allTimerBombs.Count > 0);
            AudioAssistant.ShotWithDelay("YouLose", 0.5f);
            window.OpenWindow();
        }

        /// <summary>
        /// Same sequence as the out-of-moves path, without the sound or the timer-bomb flag.
        /// </summary>
        protected override IEnumerator NoTimeRoutine()
        {
            MonoSingleton<SessionAssistant>.Instance.PauseSession();

            yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());

            UITimeUpWindow window = UIMainController.Instance.GetWindow<UITimeUpWindow>("TimeUp");
            window.SetData(GetMainTaskList(), _failsCount);
            window.OpenWindow();
        }
    }
}
