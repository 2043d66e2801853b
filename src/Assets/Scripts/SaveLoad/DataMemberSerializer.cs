/*
 * Base class for serializing one member of T to JSON, using a getter, a setter and a declared
 * type. Serialize calls IgnoreSerialization first, then writes the member name and WriteValue,
 * which subclasses override to write typed values. Deserialize asks the reader's context for a
 * serializer of the expected type.
 */
using System;
using GameDevWare.Serialization;

public class DataMemberSerializer<T>
{
	protected Func<T, Object> _getter;
	protected Action<T, Object> _setter;
	protected Type _serializeType;
	protected Type _deserializeType;

	public DataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter, Type type)
	{
		_getter = getter;
		_setter = setter;
		_serializeType = type;
		_deserializeType = type;
	}

	public void Deserialize(T obj, IJsonReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		var deserializedType = _deserializeType;

		// A declared type of Object means the type is taken from the JSON value being read.
		if (deserializedType == typeof(Object))
			deserializedType = reader.Value.Type;

		Object value = null;

		// A JSON null skips the type serializer, and the setter still receives null, which clears
		// the member.
		if (reader.Token != JsonToken.Null)
		{
			var typeSerializer = reader.Context.GetSerializerForType(deserializedType);
			value = typeSerializer.Deserialize(reader);
		}

		_setter(obj, value);
	}

	public void Serialize(T obj, String memberName, IJsonWriter writer)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (IgnoreSerialization(obj))
			return;

		// The name is written only after the skip check, so a skipped member leaves no key behind.
		writer.WriteMember(memberName);

		WriteValue(obj, writer);
	}

	protected virtual void WriteValue(T obj, IJsonWriter writer)
	{
		var value = _getter(obj);
		writer.WriteValue(value, _deserializeType);
	}

	public virtual Boolean IgnoreSerialization(T obj)
	{
		return false;
	}
}
