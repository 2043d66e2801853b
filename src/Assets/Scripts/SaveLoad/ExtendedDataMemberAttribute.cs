/*
 * Attribute carrying a member's JSON name, an optional type, serialization options that default to
 * NOT_WRITE_DEFAULT, and an optional type to read with; both types are null when not given.
 */
using System;
using GameDevWare.Serialization;

public class ExtendedDataMemberAttribute : Attribute
{
	public readonly String name;
	public readonly Type type;
	public readonly DataMemberSerializationOptions options;
	public readonly Type overrideDeserializeType;

	public ExtendedDataMemberAttribute(String pName, Type pType = null, DataMemberSerializationOptions pOptions = DataMemberSerializationOptions.NOT_WRITE_DEFAULT, Type pOverrideDeserializeType = null)
	{
		name = pName;
		type = pType;
		options = pOptions;
		overrideDeserializeType = pOverrideDeserializeType;
	}
}
