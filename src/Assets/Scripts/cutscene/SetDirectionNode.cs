/*
 * Character node of type setdirection that turns its character name and integer direction into a
 * new ActionSetDirection.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class SetDirectionNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "setdirection"; }
            protected set { }
        }

        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// Passed on unchanged; no range is checked here, and an absent element gives 0.
        /// </summary>
        [XmlElement("direction")]
        public int direction;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionSetDirection();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.characterName = characterName;
            action.direction = direction;
            return action;
        }
    }
}
