/*
 * Feeding-specific character shop container that adds no behaviour of its own.
 */
using Shop;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterFeedingContainer : UICharacterShopContainer
{
}
