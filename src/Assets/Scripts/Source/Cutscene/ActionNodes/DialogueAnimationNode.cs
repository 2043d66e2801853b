/*
 * Holds a dialogue object name, an action type, a string value and a sound name. GetAction copies
 * all four, plus the wait flag, into a new ActionDialogueAnimation.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class DialogueAnimationNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "dialogueanimation"; }
            protected set { }
        }

        [XmlElement("dialogueobjectname")]
        public string dialogueObjectName;

        /// <summary>
        /// Shares the name "type" with the Type attribute without colliding, because one is an XML
        /// attribute and this one is a child element.
        /// </summary>
        [XmlElement("type")]
        public DialogueObjectActionType type;

        [XmlElement("actionvalue")]
        public string actionValue;

        public string soundName;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionDialogueAnimation ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.dialogueObjectName = dialogueObjectName;
            action.type = type;
            action.actionValue = actionValue;
            action.soundName = soundName;
            return action;
        }
    }
}
