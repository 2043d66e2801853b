/*
 * Runs a queue of action stages one after another. Stages are appended from quest assets, from an
 * XML asset or built in code. Start starts the stage at the head. Update, while running and not
 * paused, ticks the running stages, drops the first finished one and starts the new head. When the
 * queue empties, Stop clears it, raises OnQueueFinished, clears IsRunning and can save game state.
 * The manager only reads each stage's IsRunning and IsFinished flags and calls its Start, Update
 * and ForceFinish; the stages run their own actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.Events;
using System.Xml;
using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    internal class ActionManager : MonoSingleton<ActionManager>, IActionOwner
    {
        #region Properties (5) 

        /// <summary>
        /// Debug parameters
        /// </summary>
        public string DebugActionList;
        public string DebugActionName;

        /// <summary>
        /// Ordered stages. Index 0 is the only one Start acts on, and later entries wait their
        /// turn.
        /// </summary>
        public List<ActionStage> StageQueue;

        public bool IsRunning;
        public bool IsFUERunning;

        /// <summary>
        /// Set by Pause. While true, Update returns before touching any stage, so every action
        /// keeps its current state.
        /// </summary>
        private bool _isPaused;

        #endregion Properties 

        #region Delegates and Events (1) 

        // Delegates (1) 

        /// <summary>
        /// Raised when the stage queue is finished
        /// </summary>
        public static UnityAction OnQueueFinished;

        #endregion Delegates and Events 

        #region Methods (14) 

        // Protected Methods (1) 
        protected override void Init()
        {
            base.Init();
            this.StageQueue = new List<ActionStage>();
            this.IsRunning = false;
        }


        // Public Methods (13) 

        /// <summary>
        /// Passes all stage immediately
        /// </summary>
        public void PassAllStagesImmediately()
        {
            // Each stage's ForceFinish settles its actions and empties its action list. IsRunning
            // is left true, so the next Update sees an empty queue and calls Stop, which raises
            // OnQueueFinished.
            if(this.StageQueue.Count > 0)
            {
                for(int i=0;i<this.StageQueue.Count; i++)
                {
                    this.StageQueue[i].ForceFinish();
                }
            }
            this.StageQueue.Clear();
        }

        public void AddQuestStartFinalActions(Quest parent)
        {
            // Builds a one-action stage named after the quest id and appends it, so it runs after
            // any stages already queued.
            ActionStage q_stage = new ActionStage();
            q_stage.ParentQuest = parent;
            q_stage.xmlName = parent.Id + "_final_start_action";
            q_stage.Name = q_stage.xmlName;
            ActionShowSpeedupWindow act = new ActionShowSpeedupWindow();
            act.Create(parent, q_stage);
            q_stage.ActionQueue.Add(act);
            StageQueue.Add(q_stage);
        }

        public void AddQuestFinishFinalActions(Quest parent)
        {
            ActionStage q_stage = new ActionStage();
            q_stage.ParentQuest = parent;
            q_stage.xmlName = parent.Id + "_final_finish_action";
            q_stage.Name = q_stage.xmlName;
            ActionTrackQuestCompleted act = new ActionTrackQuestCompleted();
            act.Create(parent, q_stage);
            q_stage.ActionQueue.Add(act);
            StageQueue.Add(q_stage);
        }

        [Obsolete("Outdated method for reading from xml. Use scriptableObjects")]
        public bool ReadXMLList(string path, Quest parent)
        {
            if (path == string.Empty) return false;

            TextAsset temp = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset("Actions", path);
            if (!temp)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }

            try
            {
                MemoryStream contentStream = new MemoryStream(temp.bytes);
                XmlReader reader = XmlReader.Create(contentStream);
                string cs_name = string.Empty;

                // If neither lookup below finds a cutscene element, the method returns false and
                // nothing is queued.
                if (reader.ReadToFollowing("cutscene"))
                {
                    cs_name = reader.GetAttribute("name");
                }
                else
                {
                    reader.MoveToContent();
                    if (reader.ReadToFollowing("cutscene"))
                    {
                        cs_name = reader.GetAttribute("name");
                    }
                    else
                    {
                        return false;
                    }
                }

                // Each stage element gets its own subtree reader, so ActionStage.ReadXML sees only
                // that stage's children. A stage is appended after the existing queue only when
                // its parse returns true. Such stages keep the default Owner, StageType.Quest, and
                // no ActionOwner is set here.
                while (reader.ReadToFollowing("stage"))
                {
                    ActionStage action_stage = new ActionStage();
                    action_stage.xmlName = reader.GetAttribute("name");
                    XmlReader subtree = reader.ReadSubtree();
                    if (action_stage.ReadXML(subtree, parent, action_stage.xmlName))
                    {
                        this.StageQueue.Add(action_stage);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        public bool ReadFromScriptableObject(string path, Assets.Scripts.Quests.Quest parent, bool clear = true)
        {
            if (path == string.Empty) return false;

            // The as cast yields null for an asset that is not a QuestObject, so the check below
            // covers both a missing asset and a wrong type.
            QuestObject temp = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset("ActionsScriptableObjects", path) as QuestObject;
            if (!temp)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }

            try
            {
                string cs_name = temp.cutSceneName;

                if (clear)
                {
                    StageQueue.Clear();
                }

                // Remembers where new stages begin. With clear false and two stages queued,
                // firstNew is 2, so only entries from index 2 on get the parent quest. Every
                // entry, old or new, gets this manager as ActionOwner.
                int firstNew = StageQueue.Count;
                temp.GetActionStages(ref StageQueue);

                for (int i = 0; i < StageQueue.Count; i++)
                {
                    if (i >= firstNew)
                        StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        public bool ReadFromScriptableObject(string path, string questObjectName, Quest parent, bool clear = true)
        {
            if (path == string.Empty)
                return false;

            // Same as the overload above, but path names the folder and questObjectName the asset.
            // The not-found log reports only the folder.
            QuestObject temp = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(path, questObjectName) as QuestObject;
            if (!temp)
            {
                Debug.LogErrorFormat("Asset not found {0}", path);
                return false;
            }

            try
            {
                string cs_name = temp.cutSceneName;

                if (clear)
                {
                    StageQueue.Clear();
                }

                int firstNew = StageQueue.Count;
                temp.GetActionStages(ref StageQueue);

                for (int i = 0; i < StageQueue.Count; i++)
                {
                    if (i >= firstNew)
                        StageQueue[i].ParentQuest = parent;
                    StageQueue[i].ActionOwner = this;
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Start Queue of cutscene
        /// </summary>
        public bool Start()
        {
            // Only the head stage is started, and calling this again restarts the current head. On
            // an empty queue it returns false and leaves IsRunning as it was.
            if (this.StageQueue.Count > 0)
            {
                StageQueue[0].Start();
                IsRunning = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stop
        /// </summary>
        public bool Stop(bool save = true)
        {
            // Stages are dropped from the list without calling their Stop or ForceFinish, so
            // actions still running are not finished here.
            this.StageQueue.Clear();

            if (OnQueueFinished != null)
            {
                OnQueueFinished();
            }

            IsRunning = false;

            if (save && MonoSingleton<StorageController>.HasInstance)
            {
                MonoSingleton<StorageController>.Instance.SaveAll(false, false);
            }

            return true;
        }

        public void NextStage()
        {
            // Force-finishes and removes the head. If that empties the queue the manager stops and
            // saves; otherwise the new head is started at once rather than on the next Update.
            if (this.StageQueue.Count > 0)
            {
                this.StageQueue[0].ForceFinish();
                this.StageQueue.RemoveAt(0);
            }
            if (StageQueue.Count == 0)
            {
                Stop(true);
            }
            else
            {
                Start();
            }
        }

        /// <summary>
        /// Force-finishes the head stage's actions in order until the first one whose runtime type
        /// equals actionType exactly; that action and all after it are left alone. Subclasses do
        /// not match, and with no match every action in the head stage is force-finished. Example:
        /// [ShowText, Pause, HideText, Camera] with ActionHideText finishes ShowText and Pause and
        /// stops at HideText.
        /// </summary>
        public void FinishActionYetNotFoundType(Type actionType)
        {
            if (StageQueue.Count == 0)
                return;

            if (StageQueue[0].ActionQueue.Count == 0)
                return;

            var q = StageQueue[0].ActionQueue;
            for (int i = 0; i < q.Count; i++)
            {
                if(q[i].GetType() != actionType)
                {
                    q[i].ForceFinish();
                }
                else
                {
                    return;
                }
            }
        }

        public void SkipDialogActions()
        {
            // ActionHideText is the boundary: actions queued before it are force-finished, while
            // it and later actions run normally.
            FinishActionYetNotFoundType(typeof(ActionHideText));
        }

        public void Pause(bool value)
        {
            this._isPaused = value;
        }

        /// <summary>
        /// Update the queue
        /// </summary>
        public void Update()
        {
            if (!this.IsRunning)
                return;

            if (_isPaused)
                return;

            // A running manager with an empty queue stops on the next tick. This is how
            // PassAllStagesImmediately, or the last removal in the loop below, ends a run.
            if(StageQueue.Count == 0)
            {
                Stop();
                return;
            }

            bool was_finished = false;
            // All stages are checked, not only the head. The break after RemoveAt removes at most
            // one finished stage per frame and avoids skipping the element that shifts into index
            // i.
            for (int i = 0; i < StageQueue.Count; ++i)
            {
                if (StageQueue[i].IsRunning)
                {
                    StageQueue[i].Update();
                }
                if (StageQueue[i].IsFinished)
                {
                    StageQueue.RemoveAt(i);
                    was_finished = true;
                    break;
                }
            }

            // A removal may expose a new head, so Start is called. If the queue became empty,
            // Start returns false and the empty check above stops the manager next frame.
            if (was_finished)
                Start();
        }

        /// <summary>
        /// Always returns false and leaves characterName untouched. ActionAddActionStage calls this
        /// for manager-owned stages when no character name is set, so the empty name is then looked
        /// up as is.
        /// </summary>
        public bool TryRenameCharacterName(ref string characterName)
        {
            return false;
        }
        #endregion Methods 
    }
}
