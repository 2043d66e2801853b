/*
 * Journal node of type unlockachievement that puts its AchievementId into a new
 * ActionUnlockAchievement together with DoNotWaitForFinish.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Journal")]
    public class UnlockAchievementNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "unlockachievement"; }
            protected set { }
        }

        /// <summary>
        /// Read by enum member name; an unknown name fails deserialization.
        /// </summary>
        [XmlElement("achievementid")]
        public AchievementId achievementId;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionUnlockAchievement();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.achievementId = achievementId;
            return action;
        }
    }
}
