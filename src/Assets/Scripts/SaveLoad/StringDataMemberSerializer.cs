/*
 * Writes the member as a JSON string and skips both null and empty values.
 */
using System;
using GameDevWare.Serialization;

public class StringDataMemberSerializer<T> : DataMemberSerializer<T>
{
	public StringDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter) : base(getter, setter, typeof (String)) { }

	protected override void WriteValue(T obj, IJsonWriter writer)
	{
		writer.WriteString((String)_getter(obj));
	}

	public override Boolean IgnoreSerialization(T obj)
	{
		return String.IsNullOrEmpty((String)_getter(obj));
	}
}
