/*
 * Writes the member as a JSON number and skips 0. The value must be a boxed Int32, or the cast
 * throws.
 */
using System;
using GameDevWare.Serialization;

public class IntDataMemberSerializer<T> : DataMemberSerializer<T>
{
	public IntDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter) : base(getter, setter, typeof (Int32)) { }

	protected override void WriteValue(T obj, IJsonWriter writer)
	{
		writer.WriteNumber((Int32)_getter(obj));
	}

	public override Boolean IgnoreSerialization(T obj)
	{
		return (Int32)_getter(obj) == 0;
	}
}
