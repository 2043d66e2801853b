/*
 * Three XML-serializable cutscene nodes, each of which builds a new building action from its
 * stored settings when GetAction is called. All three copy BuildingName and the DoNotWaitForFinish
 * flag from the base node. The finish and progress nodes also forward a step skin, and the
 * last-skin node carries none. None of them reads the parentStage argument.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Building")]
    public class BuildingFinishNode : BuildingBaseNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "buildingfinish"; }
            protected set { }
        }

        /// <summary>
        /// Read from a &lt;step&gt; child element and handed to the action unchanged. It is null
        /// when the element is absent.
        /// </summary>
        [XmlElement("step")]
        public string ProgressSkin;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionBuildingFinish ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.ProgressSkin = ProgressSkin;
            action.BuildingName = BuildingName;
            return action;
        }
    }
	[System.Serializable]
	[NodeGroupAttribute("Building")]
	public class BuildingProgressLastSkinNode : BuildingBaseNode
	{
		[XmlAttribute("type")]
		public override string Type
		{
			get { return "buildingprogress"; }
			protected set { }
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			var action = new ActionBuildingProgressLastSkin ();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.BuildingName = BuildingName;
			return action;
		}
	}
	[System.Serializable]
	[NodeGroupAttribute("Building")]
	public class BuildingProgressNode : BuildingBaseNode
	{
		[XmlAttribute("type")]
		public override string Type
		{
			get { return "buildingprogress"; }
			protected set { }
		}

		/// <summary>
		/// Uses the same &lt;step&gt; mapping as the finish node. Null or empty text reaches the
		/// action as it is, because nothing here checks it.
		/// </summary>
		[XmlElement("step")]
		public string ProgressSkin;

		public override ActionBase GetAction(ActionStage parentStage)
		{
			var action = new ActionBuildingProgress ();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.ProgressSkin = ProgressSkin;
			action.BuildingName = BuildingName;
			return action;
		}
	}
}
