/*
 * Serialized "addcharacter" node that builds an ActionAddCharacter from a prefab name, a character
 * name and three position values, and copies DoNotWaitForFinish too.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Character")]
    public class AddCharacterNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type { get { return "addcharacter"; } protected set { } }
        /// <summary>
        /// DefaultValue("") makes XmlSerializer leave this element out when the prefab name is
        /// empty.
        /// </summary>
        [XmlElement("characterprefabname")]
        [DefaultValue("")]
        public string characterPrefabName;
        [XmlElement("charactername")]
        public string characterName;
        [XmlElement("positionx")]
        public float positionx;
        [XmlElement("positiony")]
        public float positiony;
        [XmlElement("positionUp")]
        public float positionUp;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAddCharacter();
            action.characterName = characterName;
            action.characterPrefabName = characterPrefabName;
            // Vector3 is (x, y, z) and Unity treats y as up, so positionUp becomes y and positiony
            // becomes z. For example, positionx 2, positiony 5 and positionUp 0 give (2, 0, 5).
            action.characterPosition = new Vector3(positionx, positionUp, positiony);
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            return action;
        }
    }
}
