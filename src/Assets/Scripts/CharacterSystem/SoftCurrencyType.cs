/// <summary>
/// In-game currencies by numeric code; None is -1, outside the valid codes.
/// </summary>
public enum SoftCurrencyType
{
    None = -1,
    Stars = 0,
    Coins = 1,
    Hearts = 2,
    Materials = 3
}
