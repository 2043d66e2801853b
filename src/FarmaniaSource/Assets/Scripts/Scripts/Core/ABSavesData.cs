/*
 * Saved group name with level and variant, written by its custom serializer under short readable
 * names; SetNewGroup switches the group and resets level and variant to zero.
 */
using GameDevWare.Serialization;
using GameDevWare.Serialization.Serializers;

[TypeSerializer(typeof(ABSavesDataSerializer))]
public class ABSavesData
{
    public ABSavesData()
    {
    }

    [ExtendedDataMember("id", null, DataMemberSerializationOptions.Readable)]
    public string GroupName { get; set; }

    [ExtendedDataMember("l", null, DataMemberSerializationOptions.Readable)]
    public int Level { get; set; }

    [ExtendedDataMember("v", null, DataMemberSerializationOptions.Readable)]
    public int Variant { get; set; }

    public void SetNewGroup(string groupName)
    {
        this.GroupName = groupName;
        Level = 0;
        Variant = 0;
    }
}
