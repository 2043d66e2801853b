/*
 * A cutscene node with no data of its own. GetAction returns a new ActionDailyReward with its
 * default settings and copies nothing.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class DailyRewardNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "dailyreward"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionDailyReward();
        }
    }
}
