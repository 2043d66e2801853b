/*
 * AnimationNode variant under the "boolanimation" key that builds an ActionBoolAnimation. It
 * passes the character, direction and animation name plus the bool read from the "setboolparametr"
 * element. PlayCount, PlayInReverse, Time and PlayWithoutAudio are inherited but not copied.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class BoolAnimationNode : AnimationNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "boolanimation"; } protected set { } }

        [XmlElement("setboolparametr")]
        public bool IsPlayAnimation;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionBoolAnimation();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLook = DirectionToLook;
            action.Animation = Animation;
            action.IsPlayAnimation = IsPlayAnimation;
            return action;
        }
    }
}
