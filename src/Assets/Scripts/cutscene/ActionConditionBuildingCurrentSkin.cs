/*
 * True while the named building exists and its current skin equals the skin element's text as an
 * exact string. The names come from the building and skin elements, and the building is looked up
 * again on every Update.
 */
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionBuildingCurrentSkin : ActionConditionBase
    {
        public string buildingName;
        public string skinName;

        public override void Update()
        {
            var building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingName);
            _state = building != null && building.CurrentSkin == skinName;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "building") buildingName = value;
                if (name == "skin") skinName = value;
            });
        }
    }
}
