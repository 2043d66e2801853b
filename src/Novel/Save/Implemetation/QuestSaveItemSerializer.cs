/// <summary>
/// Serializes QuestSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class QuestSaveItemSerializer : ExtendedSaveItemSerializer <QuestSaveItem>
{
}
