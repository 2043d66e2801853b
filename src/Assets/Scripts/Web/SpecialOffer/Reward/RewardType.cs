/// <summary>
/// Reward kinds: two for coins, eight boosters, and four for lives.
/// </summary>
public enum RewardType
{
    Coins,
    RandomCoins,
    BoosterBombLine,
    BoosterBombCross,
    BoosterTornado,
    BoosterLasso,
    BoosterMowingMachine,
    BoosterBull,
    BoosterMole,
    BoosterMill,
    Lives,
    LivesRefill,
    OneLiveRefill,
    UnlimitedLives
}
