using GameDevWare.Serialization;

/// <summary>
/// A string or null in place of an object yields null. LocationSaveItemSerializer later removes
/// these nulls from Skins.
/// </summary>
public class LocationSkinSaveItemSerializer : ExtendedSaveItemSerializer <LocationSkinSaveItem>
{
    /// <summary>
    /// Deserialize serialized data.
    /// This method can invoked by calling IJsonReader.Deserialize.
    /// </summary>
    /// <param name="reader">Instance of IJsonReader to be used as source of serialized data.</param>
    /// <returns>Deserialized object.</returns>
    public override object Deserialize(IJsonReader reader)
    {
        if (reader.Token == JsonToken.StringLiteral || reader.Token == JsonToken.Null)
        {
            return null;
        }
        return base.Deserialize(reader);
    }
}
