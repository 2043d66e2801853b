using GameDevWare.Serialization;

/// <summary>
/// Never returns null for a string or null token. The caller gets an empty SessionsHistory with
/// default members.
/// </summary>
public class SessionsHistorySerializer : ExtendedSaveItemSerializer <SessionsHistory>
{
    /// <summary>
    /// Deserialize serialized data.
    /// This method can invoked by calling IJsonReader.Deserialize.
    /// </summary>
    /// <param name="reader">Instance of IJsonReader to be used as source of serialized data.</param>
    /// <returns>Deserialized object.</returns>
    public override object Deserialize(IJsonReader reader)
    {
        // A JSON null would give the same result through the base. The string case would otherwise
        // reach ReadObjectBegin.
        if (reader.Token == JsonToken.StringLiteral || reader.Token == JsonToken.Null)
        {
            return new SessionsHistory();
        }
        return base.Deserialize(reader);
    }
}


[TypeSerializer(typeof(SessionsHistorySerializer))]
public class SessionsHistory
{
    [ExtendedDataMember("webLastSid")]
    public string WebGLLastSessionId { get; set; }

    [ExtendedDataMember("webLastSave")]
    public int WebGLLastSaveTime { get; set; }

    public void Update()
    {

    }
}
