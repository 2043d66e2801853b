/// <summary>
/// What a purchase was spent on, from quests and levels to the shop.
/// </summary>
public enum PurchaseCategory
{
    None,
    Quests,
    BlastLevel,
    Boosters,
    Buildings,
    Hearts,
    Shop
}
