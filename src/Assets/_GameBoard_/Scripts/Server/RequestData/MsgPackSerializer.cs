/*
 * Packs values into MessagePack byte arrays and unpacks them, leaving out type information, so
 * Unpack relies on the T that the caller gives.
 */
using System.IO;
using GameDevWare.Serialization;

public static class MsgPackSerializer
{
    public static byte[] Pack<T>(T value)
    {
        var stream = new MemoryStream();
        MsgPack.Serialize(value, stream, SerializationOptions.SuppressTypeInformation);
        return stream.ToArray();
    }

    public static T Unpack<T>(byte[] bytes)
    {
        return MsgPack.Deserialize<T>(new MemoryStream(bytes), SerializationOptions.SuppressTypeInformation);
    }
}
