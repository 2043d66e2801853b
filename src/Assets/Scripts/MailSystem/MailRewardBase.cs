/*
 * Defines the contract every mail reward fulfils, plus four implementations. Each reward parses
 * its own reward subtree in ReadXml, grants itself through a game-wide controller singleton in
 * ReceiveReward, and supplies a UI prefab name and short text for display. Every ReadXml here
 * follows one pattern: walk the subtree, step from each element onto its text, map known tag names
 * to properties and ignore the rest. A conversion error is logged with the last tag and text and
 * yields false. Coin, currency and booster rewards carry an optional source that falls back to
 * DefaultMailReward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CharacterSystem;
using UnityEngine;
using Shop;
using Random = UnityEngine.Random;


public abstract class MailRewardBase
{
    public abstract void ReceiveReward();

    public abstract string GetUIPrefabName();

    public abstract string GetUIText();

    /// <summary>
    /// Receives a reader over a single reward element. Returning false keeps the reward out of the
    /// mail.
    /// </summary>
    public abstract bool ReadXml(XmlReader subtree);
}



public class BoosterMailReward: MailRewardBase
{
    public int Amount { get; private set; }

    public BoosterType Type { get; private set; }

    /// <summary>
    /// Stays null unless Mail sets it from the mail id prefix, and null grants with
    /// DefaultMailReward.
    /// </summary>
    public CurrencySource? Source { get; set; }

    /// <summary>
    /// Copies the amount and booster type but leaves Source untouched.
    /// </summary>
    public void FromBaseReward(BoosterReward reward)
    {
        Amount = reward.GetAmount();
        Type = reward.BoosterType;
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddBooster(Type, Amount, Source ?? CurrencySource.DefaultMailReward);
    }

    public override string GetUIPrefabName()
    {
        // The prefab name is the enum member name exactly, so renaming a BoosterType member
        // changes which prefab is looked up.
        return Type.ToString();
    }

    public override string GetUIText()
    {
        return Amount.ToString();
    }

    public override bool ReadXml(XmlReader subtree)
    {
        string tag = string.Empty;
        string text = string.Empty;

        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                tag = subtree.Name;
                // Moves from the element start onto its text node, so Value is the element's text.
                subtree.Read();
                text = subtree.Value;

                switch (tag)
                {
                    case "amount":
                        Amount = Convert.ToInt32(text);
                        break;
                    case "type":
                        // Enum.Parse is case-sensitive here and throws on a name that doesn't
                        // match, and the catch turns that into false.
                        Type = (BoosterType) System.Enum.Parse(typeof (BoosterType), text);
                        break;
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", tag, text);
        }

        return false;
    }
}



public class CharacterClothMailReward : MailRewardBase
{
    public string CharacterName { get; private set; }
    public string ClothPack { get; private set; }
    /// <summary>
    /// Read only by GetUIText; the grant below hands out at most one item.
    /// </summary>
    public int Amount { get; private set; }


    public override void ReceiveReward()
    {
        // If no character has this name, nothing is granted and no error is raised.
        var myCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);

        if (myCharacter != null) {
            var shopItems = MonoSingleton<ShopController>.Instance.GetShopItems(CharacterName);
            var clothStyles = new List<ShopItem> ();
            foreach (var shopItem in shopItems) {
                // Only items the player doesn't own are candidates, so if every item is owned,
                // nothing is granted.
                if (shopItem.status == ShopController.CategoryStatus.NotOwned) {
                    clothStyles.Add(shopItem);
                }
            }

            if (clothStyles.Count > 0) {
                // The integer Random.Range excludes its upper bound, so with 3 candidates the
                // index is 0, 1 or 2.
                var randomCloth = clothStyles[Random.Range(0, clothStyles.Count)];
                MonoSingleton<ShopController>.Instance.BuyShopItem(randomCloth.key);
            }
        }
    }

    public override string GetUIPrefabName()
    {
        return "Cloth";
    }

    public override string GetUIText()
    {
        return Amount.ToString();
    }

    public override bool ReadXml(XmlReader subtree)
    {
        string tag = string.Empty;
        string text = string.Empty;

        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                tag = subtree.Name;
                subtree.Read();
                text = subtree.Value;

                switch (tag)
                {
                    case "character":
                        CharacterName = text;
                        break;
                    case "pack":
                        ClothPack = text;
                        break;
                    case "amount":
                        Amount = Convert.ToInt32(text);
                        break;
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", tag, text);
        }

        return false;
    }
}



public class CoinsMailReward : MailRewardBase {

    public int Coins { get; private set; }
    public CurrencySource? Source { get; set; }


    /// <summary>
    /// Unlike the booster reward, this copies the source as well.
    /// </summary>
    public void FromBaseReward(CoinsReward reward) {
        Coins = reward.GetCoinsValue();
        Source = reward.Source;
    }

    public override void ReceiveReward() {
        MonoSingleton<GameController>.Instance.AddRewardCoins(Coins, Source ?? CurrencySource.DefaultMailReward);
    }

    public override string GetUIPrefabName() {
        return "coins";
    }

    public override string GetUIText() {
        return Coins.ToString();
    }

    public override bool ReadXml(XmlReader subtree) {
        string tag = string.Empty;
        string text = string.Empty;

        try {
            subtree.MoveToContent();
            while (subtree.Read()) {
                if (subtree.NodeType != XmlNodeType.Element) {
                    continue;
                }

                tag = subtree.Name;
                subtree.Read();
                text = subtree.Value;

                switch (tag) {
                    // Only a coins element is read, and any other tag is ignored.
                    case "coins":
                        Coins = Convert.ToInt32(text);
                        break;
                }
            }

            return true;
        } catch (System.Exception ex) {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", tag, text);
        }

        return false;
    }
}



public class CurrencyMailReward : MailRewardBase
{
    public SoftCurrencyType Type { get; private set; }
    public int Amount { get; private set; }
    public CurrencySource? Source { get; set; }

    public override void ReceiveReward() {
        MonoSingleton<GameController>.Instance.AddRewardCurrency(Amount, Type, Source ?? CurrencySource.DefaultMailReward);
    }

    public override string GetUIPrefabName() {
        // The prefab name is the lowercased enum name.
        return Type.ToString().ToLower();
    }

    public override string GetUIText() {
        return Amount.ToString();
    }

    public override bool ReadXml(XmlReader subtree) {
        string tag = string.Empty;
        string text = string.Empty;

        try {
            subtree.MoveToContent();
            while (subtree.Read()) {
                if (subtree.NodeType != XmlNodeType.Element) {
                    continue;
                }

                tag = subtree.Name;
                subtree.Read();
                text = subtree.Value;

                // Each tag sets both type and amount, so the last one wins. A coins element of 5
                // followed by a stars element of 2 leaves Stars with 2.
                switch (tag) {
                    case "coins":
                        Type = SoftCurrencyType.Coins;
                        Amount = Convert.ToInt32(text);
                        break;
                    case "stars":
                        Type = SoftCurrencyType.Stars;
                        Amount = Convert.ToInt32(text);
                        break;
                }
            }

            return true;
        } catch (System.Exception ex) {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", tag, text);
        }

        return false;
    }
}
