/*
 * Deserializes a LocationSaveItem through the attribute-driven base, then removes null entries
 * from its Skins list if that list exists.
 */
using GameDevWare.Serialization;

public class LocationSaveItemSerializer : ExtendedSaveItemSerializer <LocationSaveItem>
{
    public override object Deserialize(IJsonReader reader)
    {
        var result = base.Deserialize(reader) as LocationSaveItem;

        if (result != null && result.Skins != null)
        {
            result.Skins.RemoveAll(x => x == null);
        }

        return result;
    }
}
