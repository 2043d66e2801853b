/*
 * A cutscene node holding a stage name, which GetAction writes into the _stageName member of a new
 * ActionHideFUE. No other setting, including the wait flag, is copied.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Fue")]
    public class HideFueNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showfue"; }
            protected set { }
        }

        [XmlElement("stagename")]
        public string stageName;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionHideFUE ();
            action._stageName = stageName;
            return action;
        }
    }
}
