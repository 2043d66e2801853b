/*
 * Deserializes ProgressData through the attribute-driven base and returns the result without
 * further processing.
 */
using GameDevWare.Serialization;

public class ProgressBlockSerializer : ExtendedSaveItemSerializer <ProgressData>
{
    public override object Deserialize(IJsonReader reader)
    {
        var result = base.Deserialize(reader) as ProgressData;
        return result;
    }
}
