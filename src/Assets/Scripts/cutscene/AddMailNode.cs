/*
 * Serialized "addmail" node whose GetAction builds an ActionAddMail. It carries the mail id, the
 * instant-display flag and DoNotWaitForFinish, read from the "mailid", "instantdisplay" and
 * "donotwaitforfinish" elements.
 */
using System;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class AddMailNode: ActionNode
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and this explicit one provides
        /// it.
        /// </summary>
        public AddMailNode()
        {
        }

        [System.Xml.Serialization.XmlAttribute("type")]
        public override string Type
        {
            get { return "addmail"; }
            protected set { }
        }

        [System.Xml.Serialization.XmlElement("mailid")]
        public string mailId;
        [System.Xml.Serialization.XmlElement("instantdisplay")]
        public bool instantDisplay;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAddMail();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.mailId = this.mailId;
            action.instantDisplay = instantDisplay;
            return action;
        }
    }
}
