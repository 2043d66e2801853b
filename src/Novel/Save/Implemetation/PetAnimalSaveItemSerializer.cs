/// <summary>
/// Serializes PetAnimalSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class PetAnimalSaveItemSerializer : ExtendedSaveItemSerializer <PetAnimalSaveItem>
{
}
