/// <summary>
/// Serializes MyShopSaveItem through the attribute-driven member table of
/// ExtendedSaveItemSerializer.
/// </summary>
public class MyShopSaveItemSerializer : ExtendedSaveItemSerializer <MyShopSaveItem>
{
}
