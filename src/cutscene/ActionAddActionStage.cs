/*
 * Gives a named character's AI an extra stage read from a scriptable-object asset, then completes
 * within the same Start call. It resolves the character and loads the stage by idle-object name
 * and stage name. The stage is marked as character-owned and handed to the character's AI together
 * with the reset flag.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.Cutscene
{
    public class ActionAddActionStage : ActionBase
    {
        #region Properties (4) 

        public string characterName;
        public string idleObject;
        public string stage;
        public bool reset;

        private CharacterSystem.BaseCharacter character;

        private ActionStage actionStage;

        private const string ACTION_SCRIPTABLE_PATH = "ActionsScriptableObjects";

        #endregion Properties 

        #region Constructors (1) 

        // Public Constructors (1) 

        public ActionAddActionStage()
        {
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (2) 

        public override void Start()
        {
            base.Start();
            AddActionStage();
            Finish();
        }

        // Private Methods (2) 

        private void AddActionStage()
        {
            // An empty name is offered to the owning stage's ActionOwner for renaming.
            // ActionManager declines and leaves it empty.
            if (ParentStage != null && ParentStage.ActionOwner != null && String.IsNullOrEmpty(characterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
            }
            character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            if (character != null)
            {
                // character must be assigned before this call, because the reader makes
                // character.CharacterAI the stage's owner.
                actionStage = ReadActionStageFromAsset(idleObject, stage);
                character.CharacterAI.AddStageToActionQueue(actionStage, reset);
            }
        }

        private ActionStage ReadActionStageFromAsset(string idleObjectName, string stageName)
        {
            object temp = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, idleObjectName);
            if (temp == null)
                return null;

            ActionStage action;
            try
            {
                // A non-container asset or a missing stage makes a null reference here. The catch
                // logs it and returns null.
                action = (temp as IStagesContainer).GetStageByName(stageName);
                action.Owner = ActionStage.StageType.Character;
                action.ActionOwner = character.CharacterAI;

                // A Weight of 0 becomes BaseWeight 1, keeping the stage above UpdateConditions'
                // lower bound; a Weight of 5 gives 5.
                action.BaseWeight = (action.Weight != 0) ? action.Weight : 1;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return null;
            }
            return action;
        }
        #endregion Methods 
    }
}
