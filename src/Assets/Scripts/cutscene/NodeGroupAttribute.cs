/*
 * Class-only attribute tagging a node type with a group name such as Condition.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NodeGroupAttribute : Attribute
    {
        public string groupName;

        public NodeGroupAttribute(string name)
        {
            groupName = name;
        }
    }
}
