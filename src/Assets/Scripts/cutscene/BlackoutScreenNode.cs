/*
 * Serialized "blackoutscreen" node that builds an ActionBlackoutScreen with a text key, an integer
 * duration and DoNotWaitForFinish.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class BlackoutScreenNode : ActionNode
    {
        public BlackoutScreenNode()
        {
        }
        
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "blackoutscreen"; }
            protected set { }
        }

        /// <summary>
        /// DefaultValue("") leaves the element out of the output when the key is empty. When
        /// reading, a missing element leaves the key null rather than empty.
        /// </summary>
        [XmlElement("textkey")]
        [DefaultValue("")]
        public string TextKey;
        [XmlElement("duration")]
        public int Duration;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionBlackoutScreen();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.TextKey = TextKey;
            action.Duration = Duration;
            return action;
        }
    }
}
