/*
 * Defines gift assets. The base holds an amount and a UI prefab, and each subclass gives that
 * amount on ApplyGift: as currency of a chosen type, or as boosters of a chosen type. Both kinds
 * go through GameController with Gift as the source.
 */
using UnityEngine;

namespace Gifts
{
    // One gift of a pack: its amount, the UI element that shows it, and what receiving it gives.
    public abstract class GiftNode : ScriptableObject
    {
        public int Value;
        public UIBaseGift prefab;

        public UIBaseGift GetPrefab()
        {
            return prefab;
        }

        public abstract void ApplyGift();
    }

    /// <summary>
    /// Lets code ask which currency a gift gives without knowing the concrete node type.
    /// </summary>
    public interface ICurrencyGift
    {
        SoftCurrencyType ValueType { get; }
    }

    public class CurrencyGiftNode : GiftNode, ICurrencyGift
    {
        public SoftCurrencyType currencyType;

        public SoftCurrencyType ValueType
        {
            get { return currencyType; }
        }

        /// <summary>
        /// Value is the amount of currency added, for example Value 50 adds 50 of currencyType.
        /// </summary>
        public override void ApplyGift()
        {
            GameController.Instance.AddRewardCurrency(Value, currencyType, CurrencySource.Gift);
        }
    }

    public class BoosterGiftNode : GiftNode
    {
        public BoosterType boosterType;

        public override void ApplyGift()
        {
            GameController.Instance.AddBooster(boosterType, Value, CurrencySource.Gift);
        }
    }
}
