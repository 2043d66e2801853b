/*
 * A cutscene node in the Other group that copies a location name and the wait flag into a new
 * ActionLocationShadow. The name serializes as <locationName>.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	[NodeGroupAttribute("Other")]
	public class LocationShadowNode : ActionNode
	{
		[XmlAttribute("type")]
		public override string Type
		{
			get { return "camerazoom"; }
			protected set { }
		}

		public string locationName;

		public override ActionBase GetAction(ActionStage parentStage)
		{
			var action = new ActionLocationShadow ();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.locationName = locationName;
			return action;
		}
	}
}
