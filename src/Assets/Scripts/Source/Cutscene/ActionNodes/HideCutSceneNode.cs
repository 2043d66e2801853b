/*
 * A node in the CutScene group with no settings. GetAction returns a new ActionHideCutScene each
 * call and copies nothing into it.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("CutScene")]
    public class HideCutSceneNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hidecutscene"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideCutScene();
        }
    }
}
