/*
 * True while the local clock hour falls in the range [from, to), with both ends read from the from
 * and to elements.
 */
using System;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionTimeOfDay : ActionConditionBase
    {
        public int fromHour;
        public int toHour = 24;

        public override void Update()
        {
            var hour = DateTime.Now.Hour;
            // When from is greater than to, the range wraps past midnight: from 22 to 6 covers 22,
            // 23 and 0 to 5. The defaults 0 and 24 cover the whole day, and equal values cover
            // none.
            _state = fromHour <= toHour ? hour >= fromHour && hour < toHour : hour >= fromHour || hour < toHour;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "from") fromHour = Convert.ToInt32(value);
                if (name == "to") toHour = Convert.ToInt32(value);
            });
        }
    }
}
