/*
 * Drives a character's idle behaviour by loading named sets of action stages from asset bundles
 * into AvailableActions, picking from them by weight into ActionQueue, and running the stage at
 * the head of that queue each frame. The load methods clear the current state, fill the pool, ask
 * GameController to replay actions for this character and set AiIsRunning. Update then starts,
 * ticks and dequeues stages, and rechecks stage conditions about once a second. _ClearAfterRun
 * marks a one-off set that falls back to the default idle set afterwards. Click actions are loaded
 * into fresh collections, and the chosen stage is spliced in front of the previous queue.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MainCharacterAI : MonoBehaviour, IActionOwner
{
    public bool MainCharacter = false;
    public bool AiIsRunning = false;
    public bool IsPaused = false;
    public bool IgnoreChapter = false;
    public bool NoIdles = false;
    public string characterName;
    public string currentActionName;
    public string currentActionStage;
    public string currentClickStageName;
    public bool IsBusy = false;

    private const string CONFIG_PATH = "CharacterActions";
    private const string ACTION_SCRIPTABLE_PATH = "CharacterActionsScriptableObjects";

    private const string ACTIONS_DEFAULT = "DefaultIdle";
    private const string ACTIONS_ON_START = "OnStartIdle";
    private const string ACTIONS_START_GAME = "OnStartGame";
    private const string ACTIONS_AFTER_MATCH3 = "OnReturnFromMatch3";
    private const string ACTIONS_CLICK = "ClickActions";

    private Assets.Scripts.Cutscene.ActionStage _previousStage = null;

    /// <summary>
    /// The click stage now playing. While it is set, Update runs it instead of the queue head, and
    /// StartClickAction will not start another.
    /// </summary>
    private Assets.Scripts.Cutscene.ActionStage currentClickStage = null;

    /// <summary>
    /// Adds up Time.deltaTime, and the condition pass in Update runs once it exceeds one second.
    /// </summary>
    private float _conditionTimer = 0f;
    /// <summary>
    /// When true, Update reloads the default idles after a finished stage is dequeued, or on a
    /// condition pass where no available stage's UpdateConditions returned true.
    /// </summary>
    private bool _ClearAfterRun = false;

    /// <summary>
    /// Keyed by stage name. AddActionStage skips names already present, so the first stage loaded
    /// under a name is kept.
    /// </summary>
    public Dictionary<string, Assets.Scripts.Cutscene.ActionStage> AvailableActions = new Dictionary<string, Assets.Scripts.Cutscene.ActionStage>();
    /// <summary>
    /// Index 0 is the current stage, and Update removes it from the front once it finishes.
    /// </summary>
    public List<Assets.Scripts.Cutscene.ActionStage> ActionQueue = new List<Assets.Scripts.Cutscene.ActionStage>();

    public Passers.PassersData passerData { get; set; }
    public bool IsEnabled = true;

    /// <summary>
    /// Reused buffer for the weighted pick in AddRandomActionToQueue, cleared before each use.
    /// </summary>
    private List<string> _keys = new List<string>();

    /// <summary>
    /// Null when the queue is empty, so callers must check before using the result.
    /// </summary>
    public Assets.Scripts.Cutscene.ActionStage GetCurrentAction()
    {
        if (ActionQueue.Count == 0)
        {
            return null;
        }
        return ActionQueue[0];
    }

    /// <summary>
    /// Only the main character does anything here, and only when the previous scene was
    /// "ToyToyScene". Other cases leave loading to other callers.
    /// </summary>
    public void Start()
    {
        if(!IsEnabled)
        {
            return;
        }
        if (MainCharacter)
        {
            switch (SceneLoader.Instance.LastSceneName)
            {
                case "ToyToyScene":
                    LoadAfterMatch3Actions();
                    break;
                default:
                    break;
            }
        }
    }

    public void RestoreFromCache()
    {
        //Temporary check of character vs character pool
        if (GameController.Instance && GameController.Instance.Actions != null)
        {
            GameController.Instance.Actions.ReplayActions(this.characterName);
        }
    }

    /// <summary>
    /// Returns false without touching any state when NoIdles is set. Otherwise RestoreFromCache and
    /// StartIdle run even if the asset failed to load, and the result only reports whether
    /// AddActionStage succeeded.
    /// </summary>
    public bool LoadDefaultActions()
    {
        if (NoIdles)
        {
            return false;
        }
        ClearActions();
        var chapter = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.CurrentChaperId;
        // For characterName "Hero" in chapter 3 this gives "HeroDefaultIdle_3", or
        // "HeroDefaultIdle" when IgnoreChapter is true. A passer with a random action available
        // overrides it below.
        var path = characterName + ACTIONS_DEFAULT + (!IgnoreChapter ? "_" + chapter : string.Empty);
        Passers.PassersData.IdleActionData data;
        if (passerData != null && passerData.CanGetRandomAction())
        {
            data = passerData.GetRandomAction();
            path = data.name;
        }
        bool success = AddActionStage(path, false);
        RestoreFromCache();
        _ClearAfterRun = false;
        StartIdle();
        return success;
    }
    /// <summary>
    /// Works like LoadDefaultActions with a caller-chosen name, but sets _ClearAfterRun so the set
    /// reverts to the default idles once it has played.
    /// </summary>
    public bool LoadActions(string idleName)
    {
        ClearActions();
        Passers.PassersData.IdleActionData data;
        if (passerData != null && passerData.CanGetRandomAction())
        {
            data = passerData.GetRandomAction();
            idleName = data.name;
        }
        bool success = AddActionStage(idleName, false);
        RestoreFromCache();
        _ClearAfterRun = true;
        StartIdle();
        return success;
    }
    /// <summary>
    /// ClearActions leaves AiIsRunning false, and the success path here does not call StartIdle.
    /// The fallback loads the on-start idle as a one-off set through LoadActions, which does start
    /// the AI.
    /// </summary>
    public void LoadStartGameActions()
    {
        ClearActions();
        if (!AddActionStage(characterName + ACTIONS_START_GAME, false))
        {
            //no start game actions
            LoadActions(characterName + ACTIONS_ON_START);
        }
    }
    /// <summary>
    /// The set is one-off and the AI starts even if the asset is missing. In that case the next
    /// condition pass finds nothing refreshed and loads the default idles.
    /// </summary>
    public void LoadAfterMatch3Actions()
    {
        ClearActions();
        AddActionStage(characterName + ACTIONS_AFTER_MATCH3, false);
        _ClearAfterRun = true;
        StartIdle();
    }

    /// <summary>
    /// Assigns new collections instead of clearing the old ones, so StartClickAction's saved
    /// references keep the previous pool and queue intact.
    /// </summary>
    public void LoadClickActions()
    {
        AvailableActions = new Dictionary<string, Assets.Scripts.Cutscene.ActionStage>();
        ActionQueue = new List<Assets.Scripts.Cutscene.ActionStage>();
        var path = characterName + ACTIONS_CLICK;
        var success = AddActionStage(path, false);
    }

    /// <summary>
    /// Finish also stops the queued stages and sets AiIsRunning to false, so a caller must call
    /// StartIdle for anything to run.
    /// </summary>
    private void ClearActions()
    {
        AvailableActions.Clear();
        Finish();
    }

    public void StartIdle()
    {
        AiIsRunning = true;
    }

    /// <summary>
    /// Stops the head stage without dequeuing it, and only while both the AI and that stage are
    /// running.
    /// </summary>
    public void BreakStage()
    {
        if (ActionQueue.Count > 0)
        {
            var stage = ActionQueue[0];
            if (AiIsRunning && stage.IsRunning)
            {
                stage.Stop();
            }
        }
    }

    /// <summary>
    /// Saves references to the current queue and pool, and LoadClickActions then swaps in fresh
    /// ones. AddRandomActionToQueue picks one click stage by weight, and the saved collections are
    /// restored afterwards.
    /// </summary>
    public void StartClickAction()
    {
        if (AiIsRunning && currentClickStage == null)
        {
            //Backup actions
            var queue = ActionQueue;
            var backupActions = AvailableActions;
            //load click actions
            LoadClickActions();
            AddRandomActionToQueue();
            //backup to queue
            if (ActionQueue.Count > 0)
            {
                currentClickStage = ActionQueue[0];
                // Placing the click stage at index 0 means Update's RemoveAt(0) removes it, and
                // not the interrupted stage, once it finishes.
                queue.Insert(0, currentClickStage);
            }
            //restore backup
            AvailableActions = backupActions;
            ActionQueue = queue;
            AiIsRunning = true;
        }
    }

    /// <summary>
    /// The stage is enqueued only when its UpdateConditions returns true. With reset set, running
    /// stages are stopped and the queue is emptied first.
    /// </summary>
    public void AddStageToActionQueue(Assets.Scripts.Cutscene.ActionStage actionStage, bool reset)
    {
        if (actionStage.UpdateConditions())
        {
            if (reset)
            {
                for (var i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].IsRunning)
                    {
                        ActionQueue[i].Stop();
                    }
                }
                ActionQueue.Clear();
            }
            ActionQueue.Add(actionStage);

        }
    }

    /// <summary>
    /// Stops only stages that are running, but clears the whole queue, and always leaves the AI
    /// stopped.
    /// </summary>
    public void Finish()
    {
        if (ActionQueue.Count > 0)
        {
            for (var i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }
            ActionQueue.Clear();
        }
        AiIsRunning = false;
    }

    public void Update()
    {
        if (!IsEnabled)
        {
            return;
        }
        _conditionTimer += Time.deltaTime;
        // Every available stage is refreshed on each pass, because the loop does not stop at the
        // first one that returns true.
        if (_conditionTimer > 1f)
        {
            var refreshed = false;
            foreach (var actionStage in AvailableActions)
            {
                if (actionStage.Value.UpdateConditions())
                {
                    refreshed = true;
                }
            }

            if (_ClearAfterRun && !refreshed)
            {
                LoadDefaultActions();
            }
            _conditionTimer = 0f;
        }
        if (AiIsRunning && !IsPaused)
        {
            var currentStage = GetCurrentAction();
            // A pending click stage takes priority over the queue head.
            if (currentClickStage != null)
            {
                currentStage = currentClickStage;
            }
            if (currentStage == null)
            {
                // GetNextAction may start a stage at once, but its first tick waits until the next
                // frame because of the return.
                GetNextAction();
                return;
            }
            if (currentStage.IsRunning)
            {
                currentStage.Update();
            }
            else
            {
                // A finished stage clears the click slot and drops the queue head. A one-off set
                // then reloads the default idles, which also empties the queue. A stage that is
                // neither running nor finished is started below.
                if (currentStage.IsFinished)
                {
                    currentClickStage = null;
                    if (ActionQueue.Count > 0)
                    {
                        ActionQueue.RemoveAt(0);
                        if (_ClearAfterRun)
                        {
                            LoadDefaultActions();
                        }
                    }
                }
                if (!currentStage.IsRunning)
                {
                    currentStage.Start();
                }
            }
        }

    }

    /// <summary>
    /// Pausing force-finishes every queued stage, then ClearActions empties both pool and queue, so
    /// the pool must be reloaded later. Unpausing only sets AiIsRunning. With an empty pool and
    /// queue, Update's GetNextAction then falls back to LoadDefaultActions.
    /// </summary>
    public void Pause(bool a)
    {
        IsPaused = a;
        if (a)
        {
            if (ActionQueue.Count > 0)
            {
                for (var i = 0; i < ActionQueue.Count; i++)
                {
                    ActionQueue[i].ForceFinish();
                }
                ClearActions();
                ActionQueue.Clear();
            }
        }
        if (!IsPaused)
        {
            AiIsRunning = true;
        }
    }


    /// <summary>
    /// Disabling stops the running stages and empties the queue but keeps the pool. Start and
    /// Update return early while disabled.
    /// </summary>
    public void Enable(bool a)
    {
        IsEnabled = a;
        if (!a && ActionQueue.Count > 0)
        {
            for (var i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }
            ActionQueue.Clear();
        }
    }

    /// <summary>
    /// Fills an empty queue with one weighted pick, then starts the head stage if it is not already
    /// running.
    /// </summary>
    private void GetNextAction()
    {
        if (ActionQueue.Count == 0)
        {
            AddRandomActionToQueue();
        }
        if (ActionQueue.Count > 0 && !GetCurrentAction().IsRunning)
        {
            ActionQueue[0].Start();
        }
    }

    /// <summary>
    /// With an empty pool this tries the default idles first, and it returns if they cannot be
    /// loaded.
    /// </summary>
    private void AddRandomActionToQueue()
    {
        if (AvailableActions.Count == 0)
        {
            if (!LoadDefaultActions())
            {
                return;
            }
        }
        _keys.Clear();
        foreach (var action in AvailableActions)
        {
            action.Value.UpdateConditions();
            // Each stage gets as many entries as its weight. With A at weight 2 and B at weight 1,
            // _keys is [A, A, B], and Random.Range(0, 3) picks A two times in three. Stages with
            // weight below 1 are never picked.
            if (action.Value.Weight >= 1)
            {
                for (var i = 0; i < action.Value.Weight; i++)
                {
                    _keys.Add(action.Key);
                }
            }
        }
        if (_keys.Count == 0)
        {
            return;
        }
        {
            var r = UnityEngine.Random.Range(0, _keys.Count);
            // Enqueues a Duplicate, so the stage that is run is separate from the template kept in
            // AvailableActions.
            ActionQueue.Add(AvailableActions[_keys[r]].Duplicate());
        }
    }

    /// <summary>
    /// Removes idles by name
    /// </summary>
    /// <param name="name"></param>
    public void RemoveActionsStage(string name)
    {
        if (AvailableActions.ContainsKey(name))
        {
            AvailableActions.Remove(name);
        }
    }

    /// <summary>
    /// Adds back action (for anims after clicking on building)
    /// </summary>
    /// <param name="buildingActionData"></param>
    public void AddBuildingActionStage(BuildingActionData buildingActionData)
    {
        // Building stages go straight into the queue, skipping the pool and its condition checks.
        // GetNextAction then starts the head stage, which may be an earlier stage and not one of
        // these.
        var stages = ReadActionStagesFromAsset(buildingActionData.Name, buildingActionData);
        if (stages == null)
        {
            return;
        }
        foreach (var actionStage in stages)
        {
            ActionQueue.Add(actionStage);
        }
        GetNextAction();
    }

    /// <summary>
    /// Adds idle by name
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool AddActionStage(string path, bool cache = false)
    {
        // Succeeds whenever the asset exists, even if it yields no stages. With cache set, the
        // path is also registered in GameController's action pool for this character.
        var stages = ReadActionStagesFromAsset(path);
        if (stages == null)
        {
            return false;
        }
        foreach (var actionStage in stages)
        {
            var name = actionStage.Name;
            if (!AvailableActions.ContainsKey(name))
            {
                AvailableActions.Add(name, actionStage);
            }
        }
        if (cache)
        {
            GameController.Instance.Actions.AddActionsToPool(characterName, path);
        }
        return true;
    }

    [Obsolete("Outdated method for reading from xml. Use scriptableObjects")]
    private List<Assets.Scripts.Cutscene.ActionStage> ReadActionStages(string path, BuildingActionData buActData = null)
    {
        // Returns null when the settings asset is missing or parsing throws. The exception message
        // is logged, and the finally block closes the reader in both cases.
        TextAsset asset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(CONFIG_PATH, path);
        if (!asset)
        {
            return null;
        }
        var stream = new System.IO.MemoryStream(asset.bytes);
        var reader = XmlReader.Create(stream);
        List<Assets.Scripts.Cutscene.ActionStage> stages = new List<Assets.Scripts.Cutscene.ActionStage>();
        try
        {
            reader.MoveToContent();
            while (reader.ReadToFollowing("stage"))
            {
                string stageName = reader.GetAttribute("name");
                // A missing weight attribute converts to 0. Weights are clamped to the range 0 to
                // 10, and a stage with weight 0 is never picked by AddRandomActionToQueue.
                int weight = Convert.ToInt32(reader.GetAttribute("weight"));
                if (weight < 1)
                {
                    weight = 0;
                }
                if (weight > 10)
                {
                    weight = 10;
                }
                Assets.Scripts.Cutscene.ActionStage stage = new Assets.Scripts.Cutscene.ActionStage();
                stage.BaseWeight = weight;
                if (buActData != null)
                {
                    stage.BActionData = buActData;

                }
                XmlReader xreader = reader.ReadSubtree();
                // A stage is kept only when ReadXML reports success, and each stage reads only its
                // own subtree.
                if (stage.ReadXML(xreader, null, stageName))
                {
                    stage.Owner = Assets.Scripts.Cutscene.ActionStage.StageType.Character;
                    stages.Add(stage);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }
        finally
        {
            reader.Close();
        }
        return stages;
    }

    private List<Assets.Scripts.Cutscene.ActionStage> ReadActionStagesFromAsset(string path, BuildingActionData buActData = null)
    {
        // The 'as' cast yields null for a missing asset or one of another type, and both cases
        // return null.
        var actionsCollection = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, path) as Assets.Scripts.Cutscene.IdleObject;
        if (!actionsCollection)
        {
            return null;
        }
        var stages = new List<Assets.Scripts.Cutscene.ActionStage>();
        try
        {
            stages.Clear();
            actionsCollection.GetActionStages(ref stages);
            for (int i = 0; i < stages.Count; i++)
            {
                stages[i].Owner = Assets.Scripts.Cutscene.ActionStage.StageType.Character;
                stages[i].ActionOwner = this;
                // BaseWeight records each stage's weight as it was when loaded.
                stages[i].BaseWeight = stages[i].Weight;
                if (buActData != null)
                {
                    stages[i].BActionData = buActData;

                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }
        return stages;
    }

    /// <summary>
    /// Copies this component's characterName into the argument when it is non-empty. Otherwise the
    /// argument is left unchanged and the method returns false.
    /// </summary>
    public bool TryRenameCharacterName(ref string characterName)
    {
        if (!string.IsNullOrEmpty(this.characterName))
        {
            characterName = this.characterName;
            return true;
        }
        return false;
    }
}
