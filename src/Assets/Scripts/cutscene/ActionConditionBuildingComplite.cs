/*
 * True while the building named by the building element exists and is built. The building is
 * looked up by name again on every Update, so a missing building only makes the condition false.
 */
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionBuildingComplite : ActionConditionBase
    {
        public string buildingName;

        public override void Update()
        {
            var building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingName);
            _state = building != null && building.IsBuilt();
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "building") buildingName = value;
            });
        }
    }
}
