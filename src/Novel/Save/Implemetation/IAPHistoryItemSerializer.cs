/// <summary>
/// Serializes IAPHistoryItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class IAPHistoryItemSerializer : ExtendedSaveItemSerializer <IAPHistoryItem>
{
}
