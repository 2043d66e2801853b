/*
 * Character node of type showbubbletext that builds an ActionShowBubbleText from a character name,
 * a text key and a duration.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class ShowBubbleTextNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showbubbletext"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        /// <summary>
        /// The XML element is text, but the value is passed on as the action's TextKey.
        /// </summary>
        [XmlElement("text")]
        public string TextKey;

        [XmlElement("duration")]
        public float Duration;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionShowBubbleText();
            // Inherited flag, copied so that the action keeps the node's setting.
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.TextKey = TextKey;
            action.Duration = Duration;
            return action;
        }
    }
}
