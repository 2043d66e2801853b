/*
 * Two nodes in the Fue group, each handing a stage name to an action through its
 * underscore-prefixed member. ShowFueNode also passes a finish-after flag and a delay value to
 * ActionShowFUE. ShowFueWithScheduleNode passes only the stage name to ActionShowFUEWithSchedule.
 * Neither node copies the wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Fue")]
    public class ShowFueNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showfue"; }
            protected set { }
        }
        [XmlElement("stagename")]
        public string stageName;
        [XmlElement("finishAfterFUE")]
        public bool finishAfterFUE;
        /// <summary>
        /// Copied unchanged. A missing element leaves 0.
        /// </summary>
        [XmlElement("uiRaycasterDelay")]
        public float uiRaycasterDelay;
        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionShowFUE ();
            action._stageName = stageName;
            action._finishAfterFUE = finishAfterFUE;
            action._uiRaycasterDelay = uiRaycasterDelay;
            return action;
        }
    }
	[System.Serializable]
	[NodeGroupAttribute("Fue")]
	public class ShowFueWithScheduleNode : ActionNode
	{
		[XmlAttribute("type")]
		public override string Type
		{
			get { return "showfue"; }
			protected set { }
		}
		[XmlElement("stagename")]
		public string stageName;
		/// <summary>
		/// Reads the same &lt;stagename&gt; element as ShowFueNode but builds the schedule-based
		/// action instead.
		/// </summary>
		public override ActionBase GetAction(ActionStage parentStage)
		{
			var action = new ActionShowFUEWithSchedule ();
			action._stageName = stageName;
			return action;
		}
	}
}
