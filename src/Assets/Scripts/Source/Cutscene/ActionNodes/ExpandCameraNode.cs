/*
 * A cutscene node holding a camera width and height, which GetAction copies with the wait flag
 * into a new ActionExpandCamera. Both fields have no Xml attributes and serialize under their own
 * names.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [NodeGroupAttribute("Camera")]
    public class ExpandCameraNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "cameraexpand"; }
            protected set { }
        }

        public float cameraWidth;

        public float cameraHeight;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionExpandCamera();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.width = cameraWidth;
            action.height = cameraHeight;
            return action;
        }
    }
}
