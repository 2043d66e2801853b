/*
 * Does all its work in Start and finishes there, so nothing is left for Update. ReadXml reads only
 * the donotwaitforfinish flag.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    // Closes the cutscene window and brings the HUD back.
    internal class ActionHideCutScene : ActionBase
    {
        public override void Start()
        {
            base.Start();
            // Closes the cutscene window before showing the game window's default panel.
            UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue").HideCutScene();
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowDefaultPanel();
            Finish();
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
