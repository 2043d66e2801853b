/*
 * Character node of type showbubbleicons that builds an ActionShowBubbleIcons from a character
 * name, one icons string and a duration.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class ShowBubbleIconsNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showbubbleicons"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        /// <summary>
        /// Kept as one raw string; this node does not split or check it.
        /// </summary>
        [XmlElement("icons")]
        public string Icons;

        /// <summary>
        /// A float that stays 0 if the XML has no duration element.
        /// </summary>
        [XmlElement("duration")]
        public float Duration;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionShowBubbleIcons();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.Icons = Icons;
            action.Duration = Duration;
            return action;
        }
    }
}
