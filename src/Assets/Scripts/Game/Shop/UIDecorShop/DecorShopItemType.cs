/// <summary>
/// Item kinds for the decor shop; the enum declares no members.
/// </summary>
public enum DecorShopItemType
{
}
