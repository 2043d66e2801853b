/// <summary>
/// Serializes ABSavesData through the attribute-driven member table of ExtendedSaveItemSerializer.
/// </summary>
public class ABSavesDataSerializer : ExtendedSaveItemSerializer <ABSavesData>
{
    
}
