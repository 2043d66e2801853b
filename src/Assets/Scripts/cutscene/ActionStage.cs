/*
 * Runs a stage of scripted actions loaded from XML, along with conditions that decide whether the
 * stage qualifies to run. ReadXML turns each action and condition element into a typed object
 * based on its type attribute, filling ActionQueue and Conditions. UpdateConditions scores the
 * stage into Weight. Start marks the stage running and, for quest stages, halts and pauses every
 * AI character; Update is then called repeatedly to advance the queue until it empties and Stop
 * runs. Stop and ForceFinish both end actions early and clear the queue, but only Stop resets the
 * flags and resumes the characters.
 */
using Assets.Scripts.Quests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Cutscene
{
    public class ActionStage
    {
        #region Properties (11) 

        /// <summary>
        /// Actions in run order. Update starts Waiting entries from the front and removes Completed
        /// ones, while Stop and ForceFinish empty the list, so a stage that has ended cannot be
        /// rerun from the same list.
        /// </summary>
        public List<ActionBase> ActionQueue;
        /// <summary>
        /// Conditions read from XML. UpdateConditions needs every one of them to report true for
        /// the stage to qualify.
        /// </summary>
        public List<ActionConditionBase> Conditions;

        /// <summary>
        /// Quest passed to ReadXML, which also hands it to each action's ReadXml.
        /// </summary>
        public Quest ParentQuest;
        public IActionOwner ActionOwner;

        /// <summary>
        /// Update does nothing unless this is set. Only Start sets it and only Stop clears it;
        /// ForceFinish changes neither flag.
        /// </summary>
        public bool IsRunning;
        public bool IsFinished;

        /// <summary>
        /// Set from the name argument of ReadXML and copied by Duplicate.
        /// </summary>
        public string Name;
        public string xmlName;
        /// <summary>
        /// Quest stages stop and pause character AI on Start and resume it on Stop; Character
        /// stages leave the characters alone.
        /// </summary>
        public StageType Owner;

        /// <summary>
        /// UpdateConditions clamps BaseWeight to at most 10, and below 1 the stage never qualifies.
        /// Weight holds the result of the last UpdateConditions call: BaseWeight when all
        /// conditions hold, 0 when one fails, and unchanged when BaseWeight is below 1.
        /// </summary>
        public int BaseWeight;
        public int Weight;

        public BuildingActionData BActionData;

        #endregion Properties 

        #region Constructors (2) 

        // Public Constructors (2) 

        public ActionStage()
        {
            // Both lists start empty, so ReadXML can append and Update and Stop can run on a stage
            // that has no parsed content. Owner defaults to Quest, the enum's first member.
            ActionQueue = new List<ActionBase>();
            Conditions = new List<ActionConditionBase>();
            IsRunning = false;
            IsFinished = false;
        }

        /// <summary>
        /// Resets this stage's actions to Waiting before copying, so the source stage is altered as
        /// well. The new list holds the same ActionBase instances, so running either stage changes
        /// action state seen by the other. The copy gets a fresh empty Conditions list, and
        /// BaseWeight and Weight stay at zero.
        /// </summary>
        public ActionStage Duplicate()
        {
            Reset();
            ActionStage stage = new ActionStage();
            stage.ActionQueue = new List<ActionBase>(this.ActionQueue);
            stage.ParentQuest = ParentQuest;
            stage.IsRunning = this.IsRunning;
            stage.IsFinished = this.IsFinished;
            stage.Name = this.Name;
            stage.Owner = this.Owner;
            stage.ActionOwner = this.ActionOwner;
            return stage;
        }

        /// <summary>
        /// Adds the condition list (holding the same condition instances) and both weights on top
        /// of Duplicate, giving a copy that UpdateConditions can evaluate like the source.
        /// </summary>
        public ActionStage DuplicateWithConditions()
        {
            ActionStage stage = Duplicate();
            stage.Conditions = new List<ActionConditionBase>(this.Conditions);
            stage.BaseWeight = this.BaseWeight;
            stage.Weight = this.Weight;
            return stage;
        }

        /// <summary>
        /// Marks every queued action Waiting, including Completed ones, so Update would start them
        /// again. IsRunning and IsFinished are not touched.
        /// </summary>
        public void Reset()
        {
            foreach (var action in ActionQueue)
            {
                action.CurrentState = ActionBase.State.Waiting;
            }
        }
        #endregion Constructors 

        #region Delegates and Events (1) 

        // Enums (1) 

        public enum StageType
        {
            Quest,
            Character
        } 
        #endregion Delegates and Events

        #region Methods (7) 

        // Public Methods (7) 

        public bool ReadXML(XmlReader reader, Quest parent, string name)
        {
            // Returns true whenever the read finishes without an exception, even if some elements
            // had unknown types or their own ReadXml rejected them. On an exception the message is
            // logged and false is returned, and anything already added stays in the lists.
            this.Name = name;
            ParentQuest = parent;
            try
            {
                // Moves to the root element, skipping the declaration and whitespace. Read then
                // walks the nodes that follow, and only action and condition elements are acted
                // on.
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element) continue;

                    if (reader.Name == "action" && reader.NodeType == XmlNodeType.Element)
                    {
                        // Each action parses its own content from this subtree reader, while the
                        // type attribute is read from the outer reader, which is still on the
                        // action element.
                        XmlReader subtree = reader.ReadSubtree();
                        string type = reader.GetAttribute("type");
                        ActionBase action = null;

                        // The string switch is exact and case-sensitive, so the XML type must
                        // match a constant character for character (openJournal keeps its capital
                        // J). A missing attribute gives null, which falls to default. Both
                        // buildingbuild and buildingprogress create ActionBuildingBuild.
                        switch (type)
                        {
                            case Constants.ActionConstants.ANIMATION: action = new ActionAnimation(); break;
                            case Constants.ActionConstants.CAMERA: action = new ActionCamera(); break;
                            case Constants.ActionConstants.GOTO: action = new ActionGoTo(); break;
                            case Constants.ActionConstants.GOTO_POINT: action = new ActionGoToPoint(); break;
                            case Constants.ActionConstants.GOTO_RANDOM_POINT: action = new ActionGoToRandomPoint(); break;
                            case Constants.ActionConstants.GOTO_NAMED_POINT: action = new ActionGoToNamedPoint(); break;
                            case Constants.ActionConstants.GOTO_RANDOM_NAMED_POINT: action = new ActionGoToRandomNamedPoint(); break;
                            case Constants.ActionConstants.NAVIGATION_ANIMATION: action = new ActionAnimWithDirection(); break;
                            case Constants.ActionConstants.SHOW_BUBBLE_TEXT: action = new ActionShowBubbleText(); break;
                            case Constants.ActionConstants.SHOW_RANDOM_BUBBLE_TEXT: action = new ActionShowRandomBubbleText(); break;
                            case Constants.ActionConstants.SHOW_BUBBLE_ICONS: action = new ActionShowBubbleIcons(); break;
                            case Constants.ActionConstants.SHOW_TEXT: action = new ActionShowText(); break;
                            case Constants.ActionConstants.HIDE_TEXT: action = new ActionHideText(); break;
                            case Constants.ActionConstants.BUILDING_BUILD:
                            case Constants.ActionConstants.BUILDING_PROGRESS: action = new ActionBuildingBuild(); break;
                            case Constants.ActionConstants.BUILDING_CUSTOMIZE: action = new ActionBuildingCustomize(); break;
                            case Constants.ActionConstants.BUILDING_FINISH: action = new ActionBuildingFinish(); break;
                            case Constants.ActionConstants.PAUSE: action = new ActionPause(); break;
                            case Constants.ActionConstants.DIALOGUE_ANIMATION: action = new ActionDialogueAnimation(); break;
                            case Constants.ActionConstants.CHANGE_DIALOGUE_SPRITE: action = new ActionChangeDialogueSprite(); break;
                            case Constants.ActionConstants.ADD_QUEST: action = new ActionAddQuest(); break;
                            case Constants.ActionConstants.IDLE_ENABLE: action = new ActionIdleEnable(); break;
                            case Constants.ActionConstants.SHOW_CUTSCENE: action = new ActionShowCutScene(); break;
                            case Constants.ActionConstants.HIDE_CUTSCENE: action = new ActionHideCutScene(); break;
                            case Constants.ActionConstants.PLAY_VIDEO: action = new ActionPlayVideo(); break;
                            case Constants.ActionConstants.BLACK_OUT_SCREEN: action = new ActionBlackoutScreen(); break;
                            case Constants.ActionConstants.HIDE_BLACK_OUT_SCREEN: action = new ActionHideBlackoutScreen(); break;
                            case Constants.ActionConstants.IDLE_ANIMATIONS: action = new ActionIdleAnimations(); break;
                            case Constants.ActionConstants.ADD_MAIL: action = new ActionAddMail(); break;
                            case Constants.ActionConstants.CAMERA_ZOOM: action = new ActionCameraZoom(); break;
                            case Constants.ActionConstants.ADD_CHARACTER: action = new ActionAddCharacter(); break;
                            case Constants.ActionConstants.REMOVE_CHARACTER: action = new ActionRemoveCharacter(); break;
                            case Constants.ActionConstants.DAILY_REWARD: action = new ActionDailyReward(); break;
                            case Constants.ActionConstants.CHAPTER_REWARD: action = new ActionChapterReward(); break;
                            case Constants.ActionConstants.ADD_QUEST_NOTIFICATION: action = new ActionAddQuestNotification(); break;
                            case Constants.ActionConstants.UNLOCK_STORY_PHOTO: action = new ActionUnlockStoryPhoto(); break;
                            case Constants.ActionConstants.UNLOCK_JOURNAL_FRIEND: action = new ActionUnlockJournalFriend(); break;
                            case Constants.ActionConstants.UNLOCK_ANIMAL_AREA_JOURNAL: action = new ActionUnlockAnimalAreaJournal(); break;
                            case Constants.ActionConstants.SET_USER_STRING: action = new ActionSetUserString(); break;
                            case Constants.ActionConstants.SET_DIRECTION: action = new ActionSetDirection(); break;
                            case Constants.ActionConstants.BOOL_ANIMATION: action = new ActionBoolAnimation(); break;
                            case Constants.ActionConstants.OPEN_JOURNAL: action = new ActionOpenJournal(); break;
                            case Constants.ActionConstants.GOTO_AND_REMOVE: action = new ActionGoToAndDelete(); break;
                            case Constants.ActionConstants.SHOW_FUE: action = new ActionShowFUE(); break;
                            case Constants.ActionConstants.HIDE_FUE: action = new ActionHideFUE(); break;
                            case Constants.ActionConstants.UNLOCK_ACHIVEMENT: action = new ActionUnlockAchievement(); break;
                            // An unknown type is only logged at info level; the element is skipped
                            // and parsing continues.
                            default: Debug.LogFormat("Unknown action type: {0}", type); break;
                        }

                        // An action joins the queue only if its own ReadXml accepts the subtree.
                        // Queue order is therefore document order, which is the order in which
                        // Update starts the actions.
                        if (action != null && action.ReadXml(subtree, parent, this))
                            ActionQueue.Add(action);
                    }

                    if (reader.Name == "condition" && reader.NodeType == XmlNodeType.Element)
                    {
                        XmlReader subtree = reader.ReadSubtree();
                        string type = reader.GetAttribute("type");
                        ActionConditionBase condition = null;

                        // Same matching rules as for actions; buildinghasskin and
                        // buildingcurrentskin both create ActionConditionBuildingCurrentSkin.
                        switch (type)
                        {
                            case Constants.ConditionConstants.TIME_OF_DAY: condition = new ActionConditionTimeOfDay(); break;
                            case Constants.ConditionConstants.ABSENCE_TIME: condition = new ActionConditionAbsenceTime(); break;
                            case Constants.ConditionConstants.WINNINGS_TREAK: condition = new ActionConditionWinningStreak(); break;
                            case Constants.ConditionConstants.LOSINGS_TREAK: condition = new ActionConditionLosingStreak(); break;
                            case Constants.ConditionConstants.BUILDING_CREATED: condition = new ActionConditionBuildingComplite(); break;
                            case Constants.ConditionConstants.CURRENT_CHAPTER: condition = new ActionConditionCurrentChapter(); break;
                            case Constants.ConditionConstants.MATCH3LEVEL: condition = new ActionConditionMatch3Level(); break;
                            case Constants.ConditionConstants.QUEST_COMPLETE: condition = new ActionConditionCompleteQuest(); break;
                            case Constants.ConditionConstants.NEXT_QUEST_AVAILABLE: condition = new ActionConditionNextQuest(); break;
                            case Constants.ConditionConstants.BUILDING_HAS_SKIN: condition = new ActionConditionBuildingCurrentSkin(); break;
                            case Constants.ConditionConstants.ANIMATOR_BOOL: condition = new ActionConditionAnimatorBool(); break;
                            case Constants.ConditionConstants.BUILDING_CURRENT_SKIN: condition = new ActionConditionBuildingCurrentSkin(); break;
                            default: Debug.LogFormat("Unknown condition type: {0}", type); break;
                        }

                        // Conditions receive only the subtree and the stage, not the quest.
                        if (condition != null && condition.ReadXml(subtree, this))
                            Conditions.Add(condition);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Only the exception message is logged, without its stack trace.
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Start stage. Usually called in ActionManager
        /// </summary>
        public bool Start()
        {
            // An empty queue leaves the stage untouched and returns false, so a stage whose
            // actions all failed to parse never starts.
            if (ActionQueue.Count > 0)
            {
                IsRunning = true;
                IsFinished = false;

                // Quest stages take over every character that has AI: movement is stopped,
                // waypoints are ignored, the AI is paused and animations are reset. Stop later
                // restores the AI and waypoints.
                if (this.Owner == StageType.Quest)
                {
                    // ToList iterates over a snapshot of the character collection rather than the
                    // live one.
                    foreach (var character in MonoSingleton<GameController>.Instance.GetAllCharacters().ToList())
                    {
                        if (character.Value.CharacterAI != null)
                        {
                            character.Value.MovementController.Stop();
                            character.Value.MovementController.SetIgnoreWaypoints(true);
                            character.Value.CharacterAI.Pause(true);
                            character.Value.AnimController.ResetAnimations();
                        }
                    }
                }

                
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Stop stage
        /// </summary>
        public bool Stop()
        {
            // Only Running and RunningDetached actions get Finish; Waiting and Completed ones are
            // dropped with the queue without finishing.
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].CurrentState == ActionBase.State.Running || ActionQueue[i].CurrentState == ActionBase.State.RunningDetached)
                    {
                        ActionQueue[i].Finish();
                    }
                }
            }

            // With the queue cleared and IsRunning false, later Update calls return at once. Stop
            // always returns true, even for an already empty stage.
            ActionQueue.Clear();
            IsRunning = false;
            IsFinished = true;

            // Reverses Start for quest stages by unpausing AI and re-enabling waypoints.
            // Animations reset in Start are not restored here, and characters without AI are
            // skipped both here and in Start.
            if (this.Owner == StageType.Quest)
            {
                foreach (var character in MonoSingleton<GameController>.Instance.GetAllCharacters())
                {
                    if (character.Value.CharacterAI != null)
                    {
                        character.Value.CharacterAI.Pause(false);
                        character.Value.MovementController.SetIgnoreWaypoints(false);
                    }
                }
            }

            return true;
        }

        public void ForceFinish()
        {
            // Unlike Stop, only Running actions get Finish, while every other state
            // (RunningDetached, Waiting and Completed) gets ForceFinish. IsRunning stays true, so
            // the next Update sees an empty queue and calls Stop, which then resumes the quest
            // characters.
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].CurrentState == ActionBase.State.Running)
                    {
                        ActionQueue[i].Finish();
                    }
                    else
                    {
                        ActionQueue[i].ForceFinish();
                    }
                }
            }

            ActionQueue.Clear();
        }

        /// <summary>
        /// Re-check conditions
        /// </summary>
        public bool UpdateConditions()
        {
            // A BaseWeight below 1 disables the stage outright and leaves Weight at its previous
            // value.
            if (BaseWeight < 1)
            {
                return false;
            }

            // The clamp is written back into BaseWeight. For example, 15 becomes 10, so Weight
            // ends at 10 if every condition passes.
            if (BaseWeight > 10)
            {
                BaseWeight = 10;
            }
            Weight = BaseWeight;
            
            // Each condition is refreshed before its state is read. The first failure sets Weight
            // to 0 and returns, so later conditions are not updated on that call. With no
            // conditions the stage qualifies with Weight equal to BaseWeight.
            for (int i = 0; i < Conditions.Count; i++)
            {
                ActionConditionBase condition = Conditions[i];
                condition.Update();
                if (!condition.GetState())
                {
                    Weight = 0;
                    return false;
                }
            }

            return true;
            
        }

        /// <summary>
        /// Process queue of Actions in this stage
        /// </summary>
        public void Update()
        {
            if (!IsRunning) return;
            bool block = false;

            // A queue emptied by removals or by ForceFinish ends the stage through Stop.
            if (ActionQueue.Count == 0)
            {
                Stop();
                return;
            }

            // First pass: every action whose isRunning reports true gets Update. Any action still
            // in state Running afterwards blocks new starts on this call; other states,
            // RunningDetached included, do not block.
            for (int i = 0; i < ActionQueue.Count; ++i)
            {
                if (ActionQueue[i].isRunning())
                {
                    ActionQueue[i].Update();
                    if (ActionQueue[i].CurrentState == ActionBase.State.Running)
                        block = true;
                }
            }

            // Second pass from the front: the first Completed action found is removed and the call
            // ends, so at most one action is removed per call.
            for (int i = 0; i < ActionQueue.Count; ++i)
            {
                if (ActionQueue[i].CurrentState == ActionBase.State.Completed)
                {
                    ActionQueue.RemoveAt(i);
                    return;
                }
                
                // When nothing blocks, a Waiting action is started. If it waits for finish the
                // call ends there; otherwise the loop goes on and may start further Waiting
                // actions. Example: with [A set DoNotWaitForFinish, B waiting, C] and nothing
                // running, one call starts A and B and then returns. C starts only on a later
                // call, after B has been removed and no action is still Running.
                if (ActionQueue[i].CurrentState == ActionBase.State.Waiting && !block)
                {
                    ActionQueue[i].Start();
                    // In debug mode, each started action is logged with its DoNotWaitForFinish
                    // flag.
                    if (ResourceManager.GetGeneralSettings().DebugMode)
                    {
                        Debug.LogFormat("Action {0} in progress (Wait: {1})", ActionQueue[i].GetType(), ActionQueue[i].DoNotWaitForFinish);
                    }
                    if (!ActionQueue[i].DoNotWaitForFinish)
                    {
                        return;
                    }
                }
            }
        }
        #endregion Methods 

        #region Class (1) 

        /// <summary>
        /// Type strings matched against the type attribute in ReadXML.
        /// </summary>
        public class Constants
        {
            #region Nested classes (2) 

            // Nested Classes (2) 

            public class ActionConstants
            {
                #region Constants (57) 

                /// <summary>
                /// An element creates an action only if ReadXML has a case for its type constant. A
                /// constant defined here without a matching case causes such elements to be logged
                /// as unknown and skipped.
                /// </summary>
                public const string ANIMATION = "animation";
                public const string RANDOMANIMATION = "randomanimation";
                public const string CAMERA = "camera";
                public const string GOTO = "goto";
                public const string GOTO_POINT = "gotopoint";
                public const string GOTO_RANDOM_POINT = "gotorandompoint";
                public const string GOTO_NAMED_POINT = "gotonamedpoint";
                public const string GOTO_RANDOM_NAMED_POINT = "gotorandomnamedpoint";
                public const string NAVIGATION_ANIMATION = "navigationanimation";
                public const string SHOW_BUBBLE_TEXT = "showbubbletext";
                public const string SHOW_RANDOM_BUBBLE_TEXT = "randomshowbubbletext";
                public const string SHOW_BUBBLE_ICONS = "showbubbleicons";
                public const string SHOW_TEXT = "showtext";
                public const string HIDE_TEXT = "hidetext";
                public const string BUILDING_BUILD = "buildingbuild";
                public const string BUILDING_PROGRESS = "buildingprogress";
                public const string BUILDING_CUSTOMIZE = "buildingcustomize";
                public const string BUILDING_FINISH = "buildingfinish";
                public const string PAUSE = "pause";
                public const string DIALOGUE_ANIMATION = "dialogueanimation";
                public const string CHANGE_DIALOGUE_SPRITE = "changedialoguesprite";
                public const string ADD_QUEST = "addquest";
                public const string IDLE_ENABLE = "idleenable";
                public const string SHOW_CUTSCENE = "showcutscene";
                public const string HIDE_CUTSCENE = "hidecutscene";
                public const string PLAY_VIDEO = "playvideo";
                public const string BLACK_OUT_SCREEN = "blackoutscreen";
                public const string HIDE_BLACK_OUT_SCREEN = "hideblackoutscreen";
                public const string IDLE_ANIMATIONS = "idleanimations";
                public const string ADD_MAIL = "addmail";
                public const string CAMERA_ZOOM = "camerazoom";
                public const string CAMERA_EXPAND = "cameraexpand";
                public const string ADD_CHARACTER = "addcharacter";
                public const string ADD_CHARACTER_WTIH_BOX = "addcharacterwithbox";
                public const string REMOVE_CHARACTER = "removecharacter";
                public const string DAILY_REWARD = "dailyreward";
                public const string CHAPTER_REWARD = "chapterreward";
                public const string ADD_QUEST_NOTIFICATION = "addquestnotification";
                public const string UNLOCK_STORY_PHOTO = "unlockstoryphoto";
                public const string UNLOCK_JOURNAL_FRIEND = "unlockjournalfriend";
                public const string UNLOCK_ANIMAL_AREA_JOURNAL = "unlockanimalareajournal";
                public const string SET_USER_STRING = "setuserstring";
                public const string SET_DIRECTION = "setdirection";
                public const string BOOL_ANIMATION = "boolanimation";
                public const string OPEN_JOURNAL = "openJournal";
                public const string GOTO_AND_REMOVE = "gotoandremove";
                public const string SHOW_FUE = "showfue";
                public const string HIDE_FUE = "hidefue";
                public const string UNLOCK_ACHIVEMENT = "unlockachievement";
                public const string ROTATE = "rotate";
                public const string ADD_ACTION_STAGE = "addactionstage";
                public const string TELEPORT_CHARACTER = "teleportcharacter";
                public const string CHECK_AVAILABLE_QUESTS_AND_SHOW_BUBBLE = "checkavailablequestsandshowbuble";
                public const string CHECK_AVAILABLE_QUESTS_AND_SHOW_QUEST_NOTIFICATION = "checkavailablequestsandshowquestnotificationnode";
                public const string CHECK_QUESTS_AND_SHOW_TEXT = "checkquestsandshowtext";
                public const string CHECK_SKIN_AND_PLAY_ANIMATION = "checkskinandplayanimation";
                public const string AUDIO_CLIP = "audioclip";

                #endregion Constants 
            }

            public class ConditionConstants
            {
                #region Constants (12) 

                /// <summary>
                /// Condition type strings for the condition switch in ReadXML. The two skin
                /// constants create the same condition class.
                /// </summary>
                public const string TIME_OF_DAY = "timeofday";
                public const string ABSENCE_TIME = "absencetime";
                public const string WINNINGS_TREAK = "winningstreak";
                public const string LOSINGS_TREAK = "losingstreak";
                public const string BUILDING_CREATED = "buildingcreated";
                public const string CURRENT_CHAPTER = "currentchapter";
                public const string MATCH3LEVEL = "match3level";
                public const string QUEST_COMPLETE = "questcomplete";
                public const string NEXT_QUEST_AVAILABLE = "nextquestavailable";
                public const string BUILDING_HAS_SKIN = "buildinghasskin";
                public const string ANIMATOR_BOOL = "animatorbool";
                public const string BUILDING_CURRENT_SKIN = "buildingcurrentskin";

                #endregion Constants 
            }
            #endregion Nested classes 
        } 
        #endregion Class 
    }
}
