/*
 * Serialized building nodes. BuildingBaseNode holds the building name read from the "building"
 * element, and BuildingBuildNode and BuildingCustomizeNode each turn it into their own runtime
 * action, with the build node also passing a progress skin. Both copy DoNotWaitForFinish.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Has no Type override and no GetAction of its own, so by itself it yields no action and only
    /// supplies BuildingName to the two nodes below.
    /// </summary>
    [Serializable]
    [NodeGroup("Building")]
    public class BuildingBaseNode : ActionNode
    {
        [XmlElement("building")]
        public string BuildingName;
    }

    [Serializable]
    [NodeGroup("Building")]
    public class BuildingBuildNode : BuildingBaseNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "buildingbuild"; } protected set { } }
        [XmlElement("progressskin")]
        public string ProgressSkin;
                
        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionBuildingBuild();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.ProgressSkin = ProgressSkin;
            action.BuildingName = BuildingName;
            return action;
        }
    }
    /// <summary>
    /// Needs no field beyond the inherited BuildingName.
    /// </summary>
    [Serializable]
    [NodeGroup("Building")]
    public class BuildingCustomizeNode : BuildingBaseNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "buildingcustomize"; } protected set { } }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionBuildingCustomize();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.BuildingName = BuildingName;
            return action;
        }
    }
}
