/*
 * A cutscene condition whose state is recomputed on each Update. It is true while the game's
 * absence time in minutes is at least minValue, which comes from the XML attribute "minvalue".
 */
using System;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionAbsenceTime : ActionConditionBase
    {
        public float minValue;

        public override void Update()
        {
            _state = MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes >= minValue;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                // The invariant culture makes the dot the decimal separator on every locale.
                if (name == "minvalue") minValue = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
            });
        }
    }
}
