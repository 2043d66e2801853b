/*
 * Shop pack kinds; the enum declares no members, so only 0 exists.
 */
namespace Shop
{
    public enum ShopPackType
    {
    }
}
