/*
 * Deserializes a HistoricalPhotoSaveItem through the attribute-driven base, then calls
 * RecalculateFrags on it before handing it back.
 */
using GameDevWare.Serialization;

public class HistoricalPhotoSaveItemSerializer : ExtendedSaveItemSerializer <HistoricalPhotoSaveItem>
{
    public override object Deserialize(IJsonReader reader)
    {
        var result = base.Deserialize(reader) as HistoricalPhotoSaveItem;
        if (result != null)
            result.RecalculateFrags();

        return result;
    }
}
