/*
 * True while the game controller's match-3 level is at least minvalue. The threshold defaults to 0
 * and must be an integer, or Convert.ToInt32 throws while reading.
 */
using System;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionMatch3Level : ActionConditionBase
    {
        public int minValue;

        public override void Update()
        {
            _state = MonoSingleton<GameController>.Instance.GetMatch3Level() >= minValue;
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
