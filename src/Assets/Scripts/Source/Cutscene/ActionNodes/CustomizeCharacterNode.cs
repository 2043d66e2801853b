/*
 * A cutscene node in the global namespace that copies a shop item key and the wait flag into a new
 * ActionCustomizeCharacter on every GetAction call.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Cutscene;

[Serializable]
[NodeGroup("Character")]
public class CustomizeCharacterNode : ActionNode
{
    [XmlAttribute("type")]
    public override string Type { get; protected set; }

    [XmlElement("shopItemKey")]
    public string ShopItemKey;

    public override ActionBase GetAction(ActionStage parentStage)
    {
        var action = new ActionCustomizeCharacter ();
        action.DoNotWaitForFinish = DoNotWaitForFinish;
        action.ShopItemKey = ShopItemKey;
        return action;
    }
}
