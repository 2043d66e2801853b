/*
 * True while the quest system's current chapter id equals the chapter element's text as a plain
 * string. It is checked again on every Update, so it follows chapter changes.
 */
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionCurrentChapter : ActionConditionBase
    {
        public string chapterId;

        public override void Update()
        {
            _state = MonoSingleton<QuestSystem>.Instance.CurrentChaperId == chapterId;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "chapter") chapterId = value;
            });
        }
    }
}
