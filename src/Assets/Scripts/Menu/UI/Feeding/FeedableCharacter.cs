/// <summary>
/// Holds one pet's saved feeding progress and the two enums FeedingController uses with it. State
/// turns to RewardReceived after enough feedings and back to Feeding when the reward is taken.
/// FeedCharacterResult is what a feed check returns.
/// </summary>
public enum FeedableCharacterState
{
    Feeding,
    RewardReceived
}

public enum FeedCharacterResult
{
    CanFeed,
    NoFeed,
    Cooldown,
    TimeIsNotReliable
}

// A pet's feeding progress: its selected feed, how often it was fed, when it can eat again.
public class FeedableCharacter
{
    public string PetKey { get; private set; }
    /// <summary>
    /// A server time in seconds. While the server time is below it, the pet can't eat; 0 means it
    /// can eat at once.
    /// </summary>
    public int CooldownEnd { get; set; }
    public int FeedTimes { get; set; }
    public string CurrentFeed { get; set; }
    public string PrevFeed { get; set; }
    public FeedableCharacterState State { get; set; }
    public CharacterCustomizationShopItemType type { get; private set; }

    public FeedableCharacter(string petKey, int cooldownEnd, int feedTimes, string currentFeed, string prevFeed,
        FeedableCharacterState state, CharacterCustomizationShopItemType type)
    {
        PetKey = petKey;
        CooldownEnd = cooldownEnd;
        FeedTimes = feedTimes;
        CurrentFeed = currentFeed;
        PrevFeed = prevFeed;
        State = state;
        this.type = type;
    }
}
