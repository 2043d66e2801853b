/*
 * A status in the shop: locked, unlocked or bought.
 */
namespace Shop
{
    public enum Status
    {
        locked,
        unlocked,
        bought
    }
}
