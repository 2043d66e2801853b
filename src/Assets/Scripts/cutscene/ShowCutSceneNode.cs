/*
 * Node of type showcutscene with no settings of its own; GetAction returns a new
 * ActionShowCutScene carrying only the inherited DoNotWaitForFinish flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("CutScene")]
    public class ShowCutSceneNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showcutscene"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionShowCutScene();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            return action;
        }
    }
}
