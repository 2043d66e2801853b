/*
 * A node with no settings. GetAction returns a new ActionHideText each call, and there is nothing
 * to copy across.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class HideTextNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hidetext"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideText();
        }
    }
}
