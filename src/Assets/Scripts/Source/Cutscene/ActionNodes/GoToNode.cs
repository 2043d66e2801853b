/*
 * Movement nodes for cutscenes, each storing one or several characters, a destination in one of
 * several forms, and speed and time values. GetAction builds the matching move action. Fixed
 * targets are 2D map coordinates that become a Vector3 on the ground plane, while the named and
 * random variants pass point names or point lists through unchanged. GoToNode supplies the shared
 * fields for GoToAndDeleteNode and GoToPointNode, which override both Type and GetAction to build
 * their own action types.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{    
	/// <summary>
	/// Inherits every serialized field of GoToNode but builds an ActionGoToAndDelete. Only the
	/// character, speed, target and wait flag are copied, so DirectionToLookAfter and Time from the
	/// XML do not reach this action.
	/// </summary>
	[System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToAndDeleteNode : GoToNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotoandremove"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoToAndDelete ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.Speed = Speed;
            // Same mapping as in GoToNode: targety becomes the z component, and the height is 0.
            action.Target = new Vector3 (x, 0, y);
            return action;
        }
    }

    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToNamedPointNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotonamedpoint"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;

        /// <summary>
        /// A plain point name handed to the action's Target. No lookup or check of the name happens
        /// here.
        /// </summary>
        [XmlElement("pointname")]
        public string pointName;

        [XmlElement("speed")]
        public float Speed;

        [XmlElement("time")]
        public float Time;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoToNamedPoint ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            action.Time = Time;
            action.Target = pointName;
            return action;
        }
    }

    /// <summary>
    /// Base move node whose XML-mapped fields are inherited by GoToAndDeleteNode and GoToPointNode.
    /// </summary>
    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "goto"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;

        [XmlElement("targetx")]
        public float x;

        [XmlElement("targety")]
        public float y;

        [XmlElement("speed")]
        public float Speed;

        [XmlElement("time")]
        public float Time;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoTo ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            action.Time = Time;
            // Lifts the 2D target onto the XZ plane at height 0: for example, targetx 3 and
            // targety 5 give (3, 0, 5). GoToPointNode and GoToAndDeleteNode repeat this mapping,
            // so they must be kept in step with it.
            action.Target = new Vector3 (x, 0, y);
            return action;
        }
    }

    /// <summary>
    /// Fields and copying are identical to GoToNode. Only the Type string and the built
    /// ActionGoToPoint differ.
    /// </summary>
    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToPointNode : GoToNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotopoint"; }
            protected set { }
        }
        
        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoToPoint ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            action.Time = Time;
            action.Target = new Vector3 (x, 0, y);
            return action;
        }
    }

    /// <summary>
    /// Takes a list of characters instead of one, and hands the candidate point names and
    /// directions to the action unchanged.
    /// </summary>
    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToRandomNamedPointAllCharactersNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotorandomnamedpoint"; }
            protected set { }
        }

        /// <summary>
        /// Flattened list: each &lt;characters&gt; element directly under the node adds one name,
        /// with no wrapper element.
        /// </summary>
        [XmlElement("characters")]
        public List<string> CharactersNames;

        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;

        /// <summary>
        /// XmlArray wraps the entries in a &lt;directions&gt; element holding &lt;int&gt; children.
        /// The initializer makes the list start empty instead of null.
        /// </summary>
        [XmlArray("directions")]
        public List<int> directions = new List<int>();

        /// <summary>
        /// Same wrapper layout, with &lt;string&gt; children inside &lt;points&gt;.
        /// </summary>
        [XmlArray("points")]
        public List<string> points = new List<string>();

        [XmlElement("speed")]
        public float Speed;

        [XmlElement("time")]
        public float Time;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoToRandomNamedPointAllCharacters();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharactersNames = CharactersNames;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.points = points;
            action.directions = directions;
            action.Speed = Speed;
            action.Time = Time;
            return action;
        }
    }

    /// <summary>
    /// Single-character form of the all-characters node, using the same point and direction lists.
    /// </summary>
    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToRandomNamedPointNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotorandomnamedpoint"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;

        [XmlArray("directions")]
        public List<int> directions = new List<int>();

        [XmlArray("points")]
        public List<string> points = new List<string>();

        [XmlElement("speed")]
        public float Speed;

        [XmlElement("time")]
        public float Time;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoToRandomNamedPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.points = points;
            action.directions = directions;
            action.Speed = Speed;
            action.Time = Time;
            return action;
        }
    }

    [System.Serializable]
    [NodeGroupAttribute("Move")]
    public class GoToRandomPointNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotorandompoint"; }
            protected set { }
        }

        [XmlElement("character")]
        public string CharacterName;

        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;

        [XmlArray("directions")]
        public List<int> directions = new List<int>();

        /// <summary>
        /// Each entry is written as a &lt;Vector3&gt; element with x, y and z children, the public
        /// fields of UnityEngine.Vector3. Unlike the fixed-target nodes, these points keep their
        /// own y value.
        /// </summary>
        [XmlArray("points")]
        public List<Vector3> points = new List<Vector3>();

        [XmlElement("speed")]
        public float Speed;

        [XmlElement("time")]
        public float Time;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionGoToRandomPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            // Hands over the node's own list instances rather than copies made here.
            action.points = points;
            action.directions = directions;
            action.Speed = Speed;
            action.Time = Time;
            return action;
        }
    }
}
