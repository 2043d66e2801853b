/*
 * Writes the member as a JSON number and skips 0. The value must be a boxed float; a boxed double
 * throws InvalidCastException.
 */
using System;
using GameDevWare.Serialization;

public class FloatDataMemberSerializer<T> : DataMemberSerializer<T>
{
	public FloatDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter) : base(getter, setter, typeof (float)) { }

	protected override void WriteValue(T obj, IJsonWriter writer)
	{
		writer.WriteNumber((Single)_getter(obj));
	}

	public override Boolean IgnoreSerialization(T obj)
	{
		return (Single)_getter(obj) == 0;
	}
}
