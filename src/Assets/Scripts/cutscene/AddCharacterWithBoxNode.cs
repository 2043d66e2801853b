/*
 * Serialized node in the global namespace that builds an ActionAddCharacterWithBox. Like
 * AddCharacterNode it passes a prefab name, a character name and a position, and it also passes a
 * box name and an integer direction, along with DoNotWaitForFinish.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.ComponentModel;

[Serializable]
[NodeGroup("Character")]
public class AddCharacterWithBoxNode : ActionNode
{
    [XmlAttribute("type")]
    public override string Type { get { return "addcharacterwithbox"; } protected set { } }
    [XmlElement("characterprefabname")]
    [DefaultValue("")]
    public string characterPrefabName;
    [XmlElement("boxname")]
    public string boxName;
    [XmlElement("charactername")]
    public string characterName;
    [XmlElement("direction")]
    public int direction;
    [XmlElement("positionx")]
    public float positionx;
    [XmlElement("positiony")]
    public float positiony;
    [XmlElement("positionUp")]
    public float positionUp;
    
    public override ActionBase GetAction(ActionStage parentStage)
    {
        var action = new ActionAddCharacterWithBox();
        action.characterName = characterName;
        action.characterPrefabName = characterPrefabName;        
        action.boxName = boxName;
        action.direction = direction;
        // Same axis mapping as AddCharacterNode: the XML positiony becomes the z component and
        // positionUp becomes y.
        action.characterPosition = new Vector3(positionx, positionUp, positiony);
        action.DoNotWaitForFinish = DoNotWaitForFinish;
        return action;
    }
}
