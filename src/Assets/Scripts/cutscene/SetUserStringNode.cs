/*
 * Dialogue node of type setuserstring; GetAction copies its input key, default value, text key and
 * character limit, with the inherited DoNotWaitForFinish flag, into a new ActionSetUserString.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Dialogue")]
    public class SetUserStringNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "setuserstring"; }
            protected set { }
        }

        [XmlElement("inputstringkey")]
        public string inputStringKey;

        /// <summary>
        /// Null when the defaultvalue element is missing from the XML.
        /// </summary>
        [XmlElement("defaultvalue")]
        public string defaultValue;

        [XmlElement("localizationtextkey")]
        public string localizationTextKey;

        /// <summary>
        /// Passed through unchecked; when the element is absent it stays 0.
        /// </summary>
        [XmlElement("characterlimit")]
        public int characterLimit;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionSetUserString();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.inputStringKey = inputStringKey;
            action.defaultValue = defaultValue;
            action.localizationTextKey = localizationTextKey;
            action.characterLimit = characterLimit;
            return action;
        }
    }
}
