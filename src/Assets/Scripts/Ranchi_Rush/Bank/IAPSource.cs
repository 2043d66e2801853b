/// <summary>
/// Where an in-app purchase is started from; None when no place is given.
/// </summary>
public enum IAPSource
{
    None,
    Bank,
    Shop,
    Quest,
    PrelevelBooster,
    BlastBoosters,
    BlastMoves,
    Customization,
    LivesPopup,
    SpecialOffer
}
