/*
 * Serialized node that builds an ActionAddActionStage carrying a character name, an idle object, a
 * stage name and a reset flag. It copies only these four fields.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class AddActionStageNode : ActionNode
    {
        public override string Type { get { return "addactionstage"; } protected set { } }
        /// <summary>
        /// These fields carry no XmlElement attribute, so XmlSerializer maps each one to an element
        /// named exactly like the field.
        /// </summary>
        public string characterName;
        public string idleObject;
        public string stage;
        public bool reset;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAddActionStage();
            action.characterName = characterName;
            action.idleObject = idleObject;
            action.stage = stage;
            action.reset = reset;
            return action;
        }
    }
}
