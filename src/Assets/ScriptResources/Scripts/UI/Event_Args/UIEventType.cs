/// <summary>
/// Kinds of UI events, from message counts to character feeding updates.
/// </summary>
public enum UIEventType
{
    MessagesCounterUpdated,
    ProductPurchased,
    OffersExpired,
    CharacterCustomizationUpdated,
    CharacterFeedingUpdated
}
