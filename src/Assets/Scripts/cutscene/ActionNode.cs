/*
 * Base for the XML-serialized cutscene action entries; each one turns its data into a runtime
 * ActionBase through GetAction. The XmlInclude list names the node types XmlSerializer must know
 * about to read and write them through members declared as ActionNode, such as ActionIdleNode's
 * action list. The base class builds no action of its own.
 */
using Assets.Scripts.Cutscene;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [XmlInclude(typeof(ActionNode))]
    [XmlInclude(typeof(AnimationNode))]
    [XmlInclude(typeof(Assets.Scripts.Cutscene.AnimWithDirectionNode))]
    [XmlInclude(typeof(AddCharacterNode))]
    [XmlInclude(typeof(IdleEnableNode))]
    [XmlInclude(typeof(IdleAnimationsNode))]
    [XmlInclude(typeof(RemoveCharacterNode))]
    [XmlInclude(typeof(AddQuestNode))]
    [XmlInclude(typeof(AddQuestNotificationNode))]
    [XmlInclude(typeof(ShowCutSceneNode))]
    [XmlInclude(typeof(HideCutSceneNode))]
    [XmlInclude(typeof(GoToNode))]
    [XmlInclude(typeof(GoToPointNode))]
    [XmlInclude(typeof(GoToRandomPointNode))]
    [XmlInclude(typeof(GoToNamedPointNode))]
    [XmlInclude(typeof(GoToRandomNamedPointNode))]
    [XmlInclude(typeof(GoToAndDeleteNode))]
    [XmlInclude(typeof(CameraNode))]
    [XmlInclude(typeof(ShowBubbleTextNode))]
    [XmlInclude(typeof(ShowBubbleIconsNode))]
    [XmlInclude(typeof(ShowTextNode))]
    [XmlInclude(typeof(HideTextNode))]
    [XmlInclude(typeof(BuildingBuildNode))]
    [XmlInclude(typeof(BuildingProgressNode))]
    [XmlInclude(typeof(BuildingCustomizeNode))]
    [XmlInclude(typeof(BuildingFinishNode))]
    [XmlInclude(typeof(PauseNode))]
    [XmlInclude(typeof(DialogueAnimationNode))]
    [XmlInclude(typeof(ChangeDialogueSpriteNode))]
    [XmlInclude(typeof(BlackoutScreenNode))]
    [XmlInclude(typeof(HideBlackoutScreenNode))]
    [XmlInclude(typeof(IdleAnimationsNode))]
    [XmlInclude(typeof(AddMailNode))]
    [XmlInclude(typeof(CameraZoomNode))]
    [XmlInclude(typeof(DailyRewardNode))]
    [XmlInclude(typeof(ChapterRewardNode))]
    [XmlInclude(typeof(AddQuestNotificationNode))]
    [XmlInclude(typeof(UnlockJournalFriendNode))]
    [XmlInclude(typeof(SetUserStringNode))]
    [XmlInclude(typeof(SetDirectionNode))]
    [XmlInclude(typeof(BoolAnimationNode))]
    [XmlInclude(typeof(OpenJournalNode))]
    [XmlInclude(typeof(UnlockAchievementNode))]
    [XmlInclude(typeof(UnlockAnimalAreaJournalNode))]
    [XmlInclude(typeof(ShowFueNode))]
    [XmlInclude(typeof(HideFueNode))]
    [XmlInclude(typeof(ConditionNode))]
    [XmlInclude(typeof(BuildingCompliteNode))]
    [XmlInclude(typeof(AnimatorBoolNode))]
    [XmlInclude(typeof(BuildingCurrentSkinNode))]
    public class ActionNode : Node
    {
        /// <summary>
        /// Subclasses override the getter with a fixed key. The empty setter discards any value
        /// assigned, so the key always comes from the class.
        /// </summary>
        [XmlAttribute("type")]
        public virtual string Type
        {
            get { return "BaseType"; }
            protected set { }
        }

        /// <summary>
        /// Most subclasses copy this onto the action they build. DefaultValue(false) lets
        /// XmlSerializer leave the element out when the flag is false.
        /// </summary>
        [XmlElement("donotwaitforfinish")]
        [DefaultValue(false)]
        public bool DoNotWaitForFinish;

        /// <summary>
        /// Returns null, which callers such as SetActions treat as no action and skip. A subclass
        /// that keeps this version adds nothing to a stage.
        /// </summary>
        public virtual ActionBase GetAction(ActionStage parentStage)
        {
            return null;
        }
    }
}
