/*
 * Cutscene action that shows a timed speech bubble over a character. The text comes from the key
 * paired with the first listed quest that is currently Available. When no listed quest is
 * Available, no bubble appears and the end time is not set, so Update finishes as soon as
 * Time.time passes the stored value. Finish and ForceFinish both hide and clear any bubble.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionCheckAvailableQuestsAndShowBubble : ActionBase
    {
        public string CharacterName;
        /// <summary>
        /// Quests and TextKeys are parallel lists: TextKeys[i] is shown when Quests[i] is the first
        /// Available quest.
        /// </summary>
        public List<string> Quests;
        public List<string> TextKeys;
        public float Duration;


        private float _endTime;
        private UIDialogueBubble bubble;
        int index;

        public override void Start()
        {
            base.Start();
            if (CheckAvailableQuest())
            {
                // An empty CharacterName is filled in from the stage's action owner before the
                // lookup.
                if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
                {
                    ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
                }
                BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
                // With Duration 3 and a start at Time.time 10, Update finishes the action after
                // 13.
                _endTime = Time.time + Duration;
                string text = Language.Get(TextKeys[index], "Phrases");
                // The phrase is read from the "Phrases" localization table and then passed through
                // the dialogue text substitution before display.
                text = TextUtils.ReplaceDialogueTextByUserInput(text);
                UIGameWindow uigameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                uigameWindow.bubbles.ShowDialogueBubble(character, text, out bubble);
            }
        }

        public override void Finish()
        {
            base.Finish();
            // The Unity object check also treats a destroyed bubble as absent, so Hide is skipped
            // in that case.
            if (bubble)
            {
                bubble.Hide();
                bubble = null;
            }
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            if (bubble)
            {
                bubble.Hide();
                bubble = null;
            }
        }

        public override void Update()
        {
            if (_endTime < Time.time)
            {
                Finish();
            }
        }

        /// <summary>
        /// Stores the position of the first Available quest in index and returns true. If none is
        /// Available, including for an empty list, it returns false and leaves index unchanged.
        /// </summary>
        bool CheckAvailableQuest()
        {
            for (int i = 0; i < Quests.Count; i++)
            {
                string value = Quests[i];
                Quest questByName = MonoSingleton<QuestSystem>.Instance.GetQuestByName(value);
                if (questByName != null && questByName.Status == Quest.State.Available)
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }
    }
}
