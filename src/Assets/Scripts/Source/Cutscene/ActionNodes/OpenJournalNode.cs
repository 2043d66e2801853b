/*
 * A cutscene node holding one flag, read from <openjournal>, which GetAction copies with the wait
 * flag into a new ActionOpenJournal. Its type string is camel-cased as openJournal, unlike the
 * all-lower-case strings of the other nodes.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class OpenJournalNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "openJournal"; }
            protected set { }
        }

        [XmlElement("openjournal")]
        public bool openJournal;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionOpenJournal ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.openJournal = openJournal;
            return action;
        }
    }
}
