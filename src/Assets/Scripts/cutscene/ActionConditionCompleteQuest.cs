/*
 * True while the quest named by the quest element exists and has the required status. The quest is
 * looked up again on every Update.
 */
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionCompleteQuest : ActionConditionBase
    {
        public string questId;

        /// <summary>
        /// The required status is Complete here. Subclasses change only this property, as
        /// ActionConditionNextQuest does with Available, and reuse the lookup and the XML reading.
        /// </summary>
        protected virtual Quest.State RequiredState
        {
            get { return Quest.State.Complete; }
        }

        public override void Update()
        {
            var quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questId);
            _state = quest != null && quest.Status == RequiredState;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "quest") questId = value;
            });
        }
    }
}
