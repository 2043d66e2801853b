/*
 * Keeps the base writing and skips only null values; T is limited to reference types.
 */
using System;
using GameDevWare.Serialization;

public class ObjectDataMemberSerializer<T> : DataMemberSerializer<T> where T : class
{
	public ObjectDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter, Type type) : base(getter, setter, type) {  }

	public override Boolean IgnoreSerialization(T obj)
	{
		return _getter(obj) == null;
	}
}
