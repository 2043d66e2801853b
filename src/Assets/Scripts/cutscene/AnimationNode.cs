/*
 * Serialized "animation" node that copies the character name, the "directiontolookafter" value,
 * the animation name, the reverse flag, time, play count, audio flag and DoNotWaitForFinish onto a
 * new ActionAnimation.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class AnimationNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "animation"; } protected set { } }
        [XmlElement("character")]
        public string CharacterName;
        [XmlElement("directiontolookafter")]
        public int DirectionToLook;
        
        [XmlElement("animation")]
        public string Animation;
        [XmlElement("playinreverse")]
        public bool PlayInReverse;
        [XmlElement("time")]
        public float Time;
        
        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer uses the field name itself as the element
        /// name.
        /// </summary>
        public bool PlayWithoutAudio;
        /// <summary>
        /// Starts at 1, so a node without a playcount element passes 1 to the action.
        /// </summary>
        [XmlElement("playcount")]
        public int PlayCount = 1;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAnimation();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLook = DirectionToLook;
            action.Animation = Animation;
            action.PlayCount = PlayCount;
            action.PlayInReverse = PlayInReverse;
            action.Time = Time;
            action.PlayWithoutAudio = PlayWithoutAudio;
            return action;
        }
    }
}
