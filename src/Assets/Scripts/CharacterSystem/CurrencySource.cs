/// <summary>
/// Origin of a currency grant, such as bank, level completion, achievement or gift.
/// </summary>
public enum CurrencySource
{
    None,
    FUE,
    Bank,
    LevelComplete,
    LocationComplete,
    Achievement,
    PetFeed,
    MissingForNDays,
    DefaultMailReward,
    FbReward,
    Gift
}
