/*
 * Condition node of type buildinghasskin holding a building name and a skin name, both copied by
 * GetCondition into a new ActionConditionBuildingCurrentSkin.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Condition")]
    public class BuildingCurrentSkinNode : ConditionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            // Fixed key written to and matched against the type attribute.
            get { return "buildinghasskin"; }
            protected set { }
        }

        [XmlElement("building")]
        public string buildingName;

        [XmlElement("skin")]
        public string skinName;

        public override ActionConditionBase GetCondition()
        {
            return new ActionConditionBuildingCurrentSkin { buildingName = buildingName, skinName = skinName };
        }
    }
}
