/*
 * A cutscene node naming a character and holding two string lists, ToAdd and ToRemove. GetAction
 * passes both lists and the wait flag to a new ActionIdleAnimations.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class IdleAnimationsNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "idleanimations"; }
            protected set { }
        }

        [XmlElement("character")]
        public string Character;

        /// <summary>
        /// Both lists start empty rather than null. With no Xml attribute, they serialize as
        /// &lt;ToAdd&gt; and &lt;ToRemove&gt; wrappers holding &lt;string&gt; items.
        /// </summary>
        public List<string> ToAdd = new List<string>();

        public List<string> ToRemove = new List<string>();

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionIdleAnimations ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Character = Character;
            action.ToAdd = ToAdd;
            action.ToRemove = ToRemove;
            return action;
        }
    }
}
