/*
 * Writes the member as a JSON number and skips 0. The value must be a boxed Int64, or the cast
 * throws.
 */
using System;
using GameDevWare.Serialization;

public class LongDataMemberSerializer<T> : DataMemberSerializer<T>
{
	public LongDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter) : base(getter, setter, typeof (Int64)) { }

	protected override void WriteValue(T obj, IJsonWriter writer)
	{
		writer.WriteNumber((Int64)_getter(obj));
	}

	public override Boolean IgnoreSerialization(T obj)
	{
		return (Int64)_getter(obj) == 0;
	}
}
