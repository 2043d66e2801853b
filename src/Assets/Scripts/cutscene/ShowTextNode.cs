/*
 * Dialogue node of type showtext; GetAction hands its character name, text, dialogue id and name
 * position to a new ActionShowText, along with DoNotWaitForFinish.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Dialogue")]
    public class ShowTextNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showtext"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        [XmlElement("text")]
        public string Text;

        [XmlElement("dialogueid")]
        public string DialogueId;

        /// <summary>
        /// XmlSerializer reads this enum by member name, so text that names no DialogueNamePosition
        /// member makes deserialization fail.
        /// </summary>
        [XmlElement("nameposition")]
        public DialogueNamePosition NamePosition;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionShowText();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.Text = Text;
            action.DialogueId = DialogueId;
            action.NamePosition = NamePosition;
            return action;
        }
    }
}
