/// <summary>
/// Serializes CharacterSkinSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class CharacterSkinSaveItemSerialzer : ExtendedSaveItemSerializer <CharacterSkinSaveItem>
{
}
