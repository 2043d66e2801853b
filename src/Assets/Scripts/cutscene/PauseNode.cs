/*
 * Pause node of type pause; GetAction copies its duration, key wait, FUE wait and UI flag, plus
 * the inherited DoNotWaitForFinish, into a new ActionPause.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Other")]
    public class PauseNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "pause"; }
            protected set { }
        }

        /// <summary>
        /// Absent elements keep their defaults when deserialized, so a node with no duration passes
        /// 0.
        /// </summary>
        [XmlElement("duration")]
        public float Duration;

        [XmlElement("pressanykey")]
        public bool WaitForAnyKey;

        [XmlElement("waitforfinishfue")]
        public bool WaitForFinishFUE;

        [XmlElement("disableui")]
        public bool DisableUI;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionPause();
            // Inherited from ActionNode and copied just like the node's own fields.
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Duration = Duration;
            action.WaitForAnyKey = WaitForAnyKey;
            action.WaitForFinishFUE = WaitForFinishFUE;
            action.DisableUI = DisableUI;
            return action;
        }
    }
}
