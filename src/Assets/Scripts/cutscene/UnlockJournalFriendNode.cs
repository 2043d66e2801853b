/*
 * Journal node of type unlockjournalfriend that gives its friend id to a new
 * ActionUnlockJournalFriend with the inherited DoNotWaitForFinish flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Journal")]
    public class UnlockJournalFriendNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "unlockjournalfriend"; }
            protected set { }
        }

        /// <summary>
        /// Null if the friendid element is missing; passed on unchecked.
        /// </summary>
        [XmlElement("friendid")]
        public string friendId;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionUnlockJournalFriend();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.friendId = friendId;
            return action;
        }
    }
}
