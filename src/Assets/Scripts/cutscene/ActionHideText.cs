/*
 * Hides the dialogue window's accept button and text panel, then waits until the dialogue
 * animation stops before finishing. ReadXml reads only the donotwaitforfinish flag.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    internal class ActionHideText : ActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();
            // Update uses this window, so Start must run first.
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.HideAcceptButton();
            _dialogueWindow.HideDialoguePanel();
        }

        public override void Update()
        {
            // This check runs on every Update. If no animation is playing, the action finishes on
            // its first Update.
            if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "donotwaitforfinish") DoNotWaitForFinish = Convert.ToBoolean(value);
            });
        }
    }
}
