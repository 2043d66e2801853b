/*
 * Kinds of shop item, as reported by each item's Type.
 */
namespace Shop
{
    public enum ShopItemType
    {
        animal,
        decor,
        feed,
        customization
    }
}
