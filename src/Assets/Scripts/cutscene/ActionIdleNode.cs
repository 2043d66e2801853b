/*
 * Describes one XML "stage" and turns its lists of condition and action nodes into runtime objects
 * on an ActionStage. SetActions converts each entry and skips any that yield null. It appends the
 * rest, in list order, to the stage's Conditions and ActionQueue and points each one back at the
 * stage through ParentStage.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [XmlRoot("stage")]
    public class ActionIdleNode : Node, IActionsContainer
    {
        [XmlAttribute("name")]
        public string stageName = "idle";

        [XmlElement("")]
        public List<ConditionNode> condition = new List<ConditionNode>();
        [XmlElement("")]
        public List<ActionNode> action = new List<ActionNode>();

        [XmlAttribute("weight")]
        public int weight;

        public void SetActions(ActionStage stage)
        {
            for (int i = 0; i < condition.Count; i++)
            {
                var ccondition = condition[i].GetCondition();

                if (ccondition != null)
                {
                    stage.Conditions.Add(ccondition);
                    ccondition.ParentStage = stage;
                }
            }

            for (int i = 0; i < action.Count; i++)
            {
                // Actions receive the stage while being built, and their order in this list is
                // their order in the ActionQueue.
                var caction = action[i].GetAction(stage);

                if (caction != null)
                {
                    stage.ActionQueue.Add(caction);
                    caction.ParentStage = stage;
                }
            }
        }
    }
}
