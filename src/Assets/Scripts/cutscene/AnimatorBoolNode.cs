/*
 * XML-serialized condition node of type animatorbool, holding a character name, an animator
 * parameter and a bool; GetCondition copies all three into a new ActionConditionAnimatorBool.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Condition")]
    public class AnimatorBoolNode : ConditionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "animatorbool"; }
            // The setter drops its value, so deserializing cannot change the type key.
            protected set { }
        }

        [XmlElement("character")]
        public string characterName;

        [XmlElement("parameter")]
        public string parameter;

        [XmlElement("value")]
        public bool value;

        public override ActionConditionBase GetCondition()
        {
            return new ActionConditionAnimatorBool { characterName = characterName, parameter = parameter, value = value };
        }
    }
}
