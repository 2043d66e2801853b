/*
 * True while the game's losing streak is at least minvalue. Without a minvalue element the
 * threshold stays 0. Non-numeric text makes Convert.ToInt32 throw while reading.
 */
using System;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionLosingStreak : ActionConditionBase
    {
        public int minValue;

        public override void Update()
        {
            _state = MonoSingleton<GameController>.Instance.GetLosingStreakValue() >= minValue;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "minvalue") minValue = Convert.ToInt32(value);
            });
        }
    }
}
