/*
 * A cutscene node naming a character, a skin, and whether to make it active. GetAction uses an
 * object initializer to copy these three values and the wait flag onto the lower-case members of a
 * new ActionCustomizeCharacterWithoutShop.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Cutscene;

[Serializable]
[NodeGroup("Character")]
public class CustomizeCharacterWithoutShopNode : ActionNode
{
    [XmlAttribute("type")]
    public override string Type { get; protected set; }

    [XmlElement("characterName")]
    public string CharacterName;

    [XmlElement("makeActive")]
    public bool MakeActive;

    [XmlElement("skinName")]
    public string SkinName;
    public override ActionBase GetAction(ActionStage parentStage)
    {
        var action = new ActionCustomizeCharacterWithoutShop
        {
            DoNotWaitForFinish = DoNotWaitForFinish,
            characterName = CharacterName,
            makeActive = MakeActive,
            skinName = SkinName
        };
        return action;
    }
}
