/// <summary>
/// Serializes MyGardenSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class MyGardenSaveItemSerializer : ExtendedSaveItemSerializer <MyGardenSaveItem>
{
}
