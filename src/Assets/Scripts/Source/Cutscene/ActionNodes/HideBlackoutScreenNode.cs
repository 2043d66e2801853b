/*
 * A cutscene node with no settings. GetAction returns a new ActionHideBlackoutScreen each call,
 * without copying the wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class HideBlackoutScreenNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hideblackoutscreen"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideBlackoutScreen();
        }
    }
}
