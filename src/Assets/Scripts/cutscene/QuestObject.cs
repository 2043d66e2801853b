using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // A cutscene: named stages, each a list of action nodes (with optional conditions), played by the ActionManager.
    [XmlRoot("cutscene")]
    [CreateAssetMenu(menuName = "Quests/QuestObject")]
    public class QuestObject : ScriptableObject, IStagesContainer
    {
        [XmlAttribute("name")]
        public string cutSceneName;

        [XmlElement("stage")]
        public List<ActionIdleNode> stages = new List<ActionIdleNode>();

        public void GetActionStages(ref List<ActionStage> actionStages)
        {
            foreach (var node in stages)
            {
                actionStages.Add(CreateStage(node));
            }
        }

        public ActionStage GetStageByName(string stageName)
        {
            var node = stages.Find(s => s.stageName == stageName);
            return node == null ? null : CreateStage(node);
        }

        private static ActionStage CreateStage(ActionIdleNode node)
        {
            var stage = new ActionStage { Name = node.stageName, xmlName = node.stageName, Weight = node.weight };
            node.SetActions(stage);
            return stage;
        }
    }
}
