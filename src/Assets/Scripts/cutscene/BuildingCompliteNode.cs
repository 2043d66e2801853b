/*
 * Condition node stored in XML as type buildingcreated with one building element; GetCondition
 * wraps that name in a new ActionConditionBuildingComplite.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Condition")]
    public class BuildingCompliteNode : ConditionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "buildingcreated"; }
            protected set { }
        }

        /// <summary>
        /// Left null when the XML has no building element.
        /// </summary>
        [XmlElement("building")]
        public string buildingName;

        public override ActionConditionBase GetCondition()
        {
            return new ActionConditionBuildingComplite { buildingName = buildingName };
        }
    }
}
