/*
 * Cutscene action that shows one line of character dialogue chosen by quest state. It uses the
 * text key paired with the first Available quest in Quests, or TextKeys[0] when none is Available.
 * Start opens the cutscene UI if the dialogue window is hidden and shows the dialogue panel if
 * needed before displaying the text. Update finishes once the dialogue window's text animation
 * stops.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionCheckQuestAndShowText : ActionBase
    {
        public string CharacterName;
        /// <summary>
        /// Parallel to TextKeys: TextKeys[i] is used when Quests[i] is the first Available quest,
        /// so TextKeys needs at least one entry.
        /// </summary>
        public List<string> Quests;
        public List<string> TextKeys;
        public string DialogueId;
        public DialogueNamePosition NamePosition;

        private UICharacterDialogueWindow _dialogueWindow;
        private int index;

        public override void Start()
        {
            base.Start();
            // Sets index when a quest matches; the returned value is not used at this point.
            CheckAvailableQuest();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            

            if (!IsDialogueWindowOpened()) {
                UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
            }

            if (!IsDialoguePanelShown())
            {
                _dialogueWindow.ShowDialoguePanel();
                _dialogueWindow.windowAnimation.PlayCloseAnimation();
            }

            // With no match, index goes back to 0 so that a value left over from an earlier run is
            // not reused.
            if (!CheckAvailableQuest())
            {
                index = 0;
            }
            _dialogueWindow.ShowDialogText(CharacterName, TextKeys[index], NamePosition);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Completion follows the dialogue text animation and is polled every frame.
            if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
            {
                Finish();
            }
        }

        bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        bool IsDialoguePanelShown()
        {
            return _dialogueWindow.IsDialoguePanelShown;
        }

        /// <summary>
        /// Returns true at the first Available quest, after recording its position in index; an
        /// empty list returns false.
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
