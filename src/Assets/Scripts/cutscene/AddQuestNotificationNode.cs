/*
 * Serialized "addquestnotification" node that builds an ActionAddQuestNotification with a
 * duration, a quest name read from the "name" element, and a left or right animation type.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class AddQuestNotificationNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "addquestnotification"; } protected set { } }

        [XmlElement("duration")]
        public float duration;

        [XmlElement("name")]
        public string newQuestName = string.Empty;

        [XmlElement("animationtype")]
        public AnimationType animationType;

        /// <summary>
        /// GetAction converts this enum with a plain cast, so its numbers must line up with
        /// ActionAddQuestNotification.AnimationType: Right (1) becomes whatever member that enum
        /// holds at 1.
        /// </summary>
        public enum AnimationType
        {
            Left = 0,
            Right = 1,
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAddQuestNotification();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.duration = duration;
            action.newQuestName = newQuestName;
            action.animationType = (ActionAddQuestNotification.AnimationType)animationType;
            return action;
        }
    }
}
