/// <summary>
/// Serializes CharacterSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class CharacterSaveItemSerializer : ExtendedSaveItemSerializer <CharacterSaveItem>
{
}
