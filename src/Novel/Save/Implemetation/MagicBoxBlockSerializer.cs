/// <summary>
/// Serializes MagicBoxBlock through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class MagicBoxBlockSerializer : ExtendedSaveItemSerializer <MagicBoxBlock>
{
}
