/*
 * Serialized "addquest" node that keeps the base GetAction, which returns null, so no runtime
 * action is built from it.
 */
using System;
using UnityEngine;
using Assets.Scripts.Quests;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class AddQuestNode: ActionNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "addquest"; } protected set { } }

        [XmlElement("newquestname")]
        private string newQuestName = string.Empty;
    }
}
