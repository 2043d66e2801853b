/*
 * Opens the quest journal through the game window, or closes it if it is showing, then finishes at
 * once; both flags are read from XML.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    internal class ActionOpenJournal : ActionBase
    {
        public bool openJournal;

        public override void Start()
        {
            base.Start();
            if (openJournal)
            {
                // Opening goes through the GameUI window rather than through the journal window
                // itself.
                UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
            }
            else
            {
                var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                if (journal.IsWindowVisible())
                {
                    journal.CloseWindow();
                }
            }
            Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "openjournal") openJournal = Convert.ToBoolean(value);
                // Fills the inherited DoNotWaitForFinish field rather than a field of this class.
                if (name == "donotwaitforfinish") DoNotWaitForFinish = Convert.ToBoolean(value);
            });
        }
    }
}
