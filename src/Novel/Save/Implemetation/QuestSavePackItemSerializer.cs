/// <summary>
/// Serializes QuestPackSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class QuestSavePackItemSerializer : ExtendedSaveItemSerializer <QuestPackSaveItem>
{
}
