/*
 * Member serializer driven by options: it can write a value converted to another type, read with a
 * third type, and skip default values by type code. ALWAYS_WRITE wins over NOT_WRITE_DEFAULT.
 */
using System;
using GameDevWare.Serialization;
using GameDevWare.Serialization.Serializers;

public class ExtendedDataMemberSerializer<T> : DataMemberSerializer<T>
{
	private DataMemberSerializationOptions _options;
	private Type _propertyType;
	private TypeCode _typeCode;

	public ExtendedDataMemberSerializer(Func<T, Object> getter, Action<T, Object> setter, Type propertyType, Type serializeType, Type deserializeType, DataMemberSerializationOptions options) : base(getter, setter, serializeType)
	{
		_propertyType = propertyType;
		_options = options;
		_typeCode = Type.GetTypeCode(serializeType);
		// Replaces the base's reading type, which the base constructor had set to serializeType,
		// so reading can use a different type than writing.
		_deserializeType = deserializeType;
	}

	public override Boolean IgnoreSerialization(T obj)
	{
		if ((_options & DataMemberSerializationOptions.ALWAYS_WRITE) != 0)
			return false;

		if ((_options & DataMemberSerializationOptions.NOT_WRITE_DEFAULT) != 0)
		{
			// For an enum, the type code is that of its underlying type, so an Int32-backed enum
			// hits the Int32 branch and a value of 0 is skipped.
			switch (_typeCode)
			{
				case TypeCode.Int32:
					return Convert.ToInt32(_getter(obj)) == 0;
				case TypeCode.Int64:
					return Convert.ToInt64(_getter(obj)) == 0;
				case TypeCode.Single:
					return Convert.ToSingle(_getter(obj)) == 0;
				case TypeCode.String:
					return String.IsNullOrEmpty(Convert.ToString(_getter(obj)));
				case TypeCode.Boolean:
					return Convert.ToBoolean(_getter(obj)) == false;
				default:
					// Other types are skipped only when null, so for example a double 0 is still
					// written.
					return _getter(obj) == null;
			}
		}
		return false;
	}

	protected override void WriteValue(T obj, IJsonWriter writer)
	{
		// Converts to the serialize type before writing; a long of 5000000000 written as Int32
		// makes Convert.ChangeType throw OverflowException.
		if (_propertyType != _serializeType) 
		{
			Object value = _getter(obj);
			writer.WriteValue(Convert.ChangeType(value, _serializeType), _serializeType);
			return;
		}
		base.WriteValue(obj, writer);
	}
}
