/*
 * Writes the member as a JSON boolean and skips it whenever the value is false. A getter that
 * returns a non-bool throws InvalidCastException.
 */
using System;
using GameDevWare.Serialization;

public class BoolDataMemberSerializer<T> : DataMemberSerializer<T>
{
	public BoolDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter) : base(getter, setter, typeof (Boolean)) { }

	protected override void WriteValue(T obj, IJsonWriter writer)
	{
		writer.WriteBoolean((Boolean)_getter(obj));
	}

	public override Boolean IgnoreSerialization(T obj)
	{
		return !(Boolean)_getter(obj);
	}
}
