/*
 * A cutscene node carrying a character name and an on/off flag. GetAction copies both, plus the
 * wait flag, into a new ActionIdleEnable. A missing <enable> element leaves the flag false.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class IdleEnableNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "idleenable"; }
            protected set { }
        }

        [XmlElement("character")]
        public string Character;

        [XmlElement("enable")]
        public bool enable;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionIdleEnable ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Character = Character;
            action.enable = enable;
            return action;
        }
    }
}
