using GameDevWare.Serialization;

/// <summary>
/// Wraps the base mapping with the IAPHistory hooks.
/// </summary>
public class IAPHistorySerializer : ExtendedSaveItemSerializer <IAPHistory>
{
    /// <summary>
    /// Deserialize serialized data.
    /// This method can invoked by calling IJsonReader.Deserialize.
    /// </summary>
    /// <param name="reader">Instance of IJsonReader to be used as source of serialized data.</param>
    /// <returns>Deserialized object.</returns>
    public override object Deserialize(IJsonReader reader)
    {
        // OnDeserialize runs only after every member has been set from JSON.
        var r            = base.Deserialize(reader);
        var iapHistory = r as IAPHistory;
        if (iapHistory != null)
            iapHistory.OnDeserialize();
        return iapHistory;
    }

    /// <summary>
    /// Serialize object to the another object or stream with a custom format using IJsonWriter.
    /// This method can invoked by calling IJsonWriter.Serialize and passing value.
    /// </summary>
    /// <param name="writer">Instance of IJsonWriter to serialize to.</param>
    /// <param name="value">Value to serialize.</param>
    public override void Serialize(IJsonWriter writer, object value)
    {
        // OnSerialize runs before the base writes members, so any state it updates ends up in the
        // output.
        var iapHistory = value as IAPHistory;
        if (iapHistory != null)
            iapHistory.OnSerialize();
        base.Serialize(writer, value);
    }
}
