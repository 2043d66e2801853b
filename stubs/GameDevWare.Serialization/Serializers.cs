// Stand-in for GameDevWare.Serialization.Serializers: built-in serializers of primitives, arrays, dictionaries, objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace GameDevWare.Serialization.Serializers
{
    public sealed class PrimitiveSerializer : TypeSerializer
    {
        private readonly Type _type;

        public PrimitiveSerializer(Type type)
        {
            _type = type;
        }

        public override Type SerializedType
        {
            get { return _type; }
        }

        public override object Deserialize(IJsonReader reader)
        {
            if (_type == typeof(object))
            {
                switch (reader.Token)
                {
                    case JsonToken.BeginObject:
                        return reader.Context.GetSerializerForType(typeof(Dictionary<string, object>)).Deserialize(reader);
                    case JsonToken.BeginArray:
                        return reader.Context.GetSerializerForType(typeof(List<object>)).Deserialize(reader);
                    default:
                        return reader.Value.Raw;
                }
            }
            if (reader.Token == JsonToken.Null)
            {
                return null;
            }
            if (reader.Token != JsonToken.Number && reader.Token != JsonToken.StringLiteral && reader.Token != JsonToken.Boolean)
            {
                throw JsonSerializationException.UnexpectedToken(reader, JsonToken.Number, JsonToken.StringLiteral, JsonToken.Boolean);
            }
            var raw = reader.Value.Raw;
            if (_type.IsEnum)
            {
                return raw is string ? Enum.Parse(_type, (string)raw, true) : Enum.ToObject(_type, Convert.ToInt64(raw));
            }
            return Convert.ChangeType(raw, _type, CultureInfo.InvariantCulture);
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            if (_type.IsEnum)
            {
                writer.WriteString(value.ToString());
                return;
            }
            switch (Type.GetTypeCode(_type))
            {
                case TypeCode.String:
                case TypeCode.Char:
                    writer.WriteString(value.ToString());
                    break;
                case TypeCode.Boolean:
                    writer.WriteBoolean((bool)value);
                    break;
                case TypeCode.Single:
                    writer.WriteNumber((float)value);
                    break;
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.UInt64:
                    writer.WriteNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case TypeCode.Int64:
                case TypeCode.UInt32:
                    writer.WriteNumber(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case TypeCode.Object:
                    writer.WriteObjectBegin(0);
                    writer.WriteObjectEnd();
                    break;
                default:
                    writer.WriteNumber(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    break;
            }
        }
    }

    public sealed class ArraySerializer : TypeSerializer
    {
        private readonly Type _type;
        private readonly Type _elementType;

        public ArraySerializer(Type type)
        {
            _type = type;
            var enumerable = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            _elementType = type.IsArray ? type.GetElementType() : enumerable != null ? enumerable.GetGenericArguments()[0] : typeof(object);
        }

        public override Type SerializedType
        {
            get { return _type; }
        }

        public override object Deserialize(IJsonReader reader)
        {
            if (reader.Token == JsonToken.Null)
            {
                return null;
            }
            if (reader.Token != JsonToken.BeginArray)
            {
                throw JsonSerializationException.UnexpectedToken(reader, JsonToken.BeginArray);
            }
            var listType = typeof(List<>).MakeGenericType(_elementType);
            var list = (IList)Activator.CreateInstance(_type.IsArray || _type.IsInterface ? listType : _type);
            var elementSerializer = reader.Context.GetSerializerForType(_elementType);
            while (reader.NextToken() && reader.Token != JsonToken.EndOfArray)
            {
                list.Add(elementSerializer.Deserialize(reader));
            }
            if (!_type.IsArray)
            {
                return list;
            }
            var array = Array.CreateInstance(_elementType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            var items = ((IEnumerable)value).Cast<object>().ToList();
            writer.WriteArrayBegin(items.Count);
            foreach (var item in items)
            {
                writer.WriteValue(item, _elementType);
            }
            writer.WriteArrayEnd();
        }
    }

    public sealed class DictionarySerializer : TypeSerializer
    {
        private readonly Type _type;
        private readonly Type _keyType = typeof(string);
        private readonly Type _valueType = typeof(object);

        public DictionarySerializer(Type type)
        {
            _type = type;
            var dictionary = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            if (dictionary != null)
            {
                _keyType = dictionary.GetGenericArguments()[0];
                _valueType = dictionary.GetGenericArguments()[1];
            }
        }

        public override Type SerializedType
        {
            get { return _type; }
        }

        public override object Deserialize(IJsonReader reader)
        {
            if (reader.Token == JsonToken.Null)
            {
                return null;
            }
            reader.ReadObjectBegin(false);
            var dictionaryType = _type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(_keyType, _valueType) : _type;
            var dictionary = (IDictionary)Activator.CreateInstance(dictionaryType);
            var valueSerializer = reader.Context.GetSerializerForType(_valueType);
            while (reader.NextToken() && reader.Token != JsonToken.EndOfObject)
            {
                var name = reader.Value.AsString;
                var key = _keyType.IsEnum ? Enum.Parse(_keyType, name, true) : Convert.ChangeType(name, _keyType, CultureInfo.InvariantCulture);
                reader.NextToken();
                dictionary[key] = valueSerializer.Deserialize(reader);
            }
            return dictionary;
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            var dictionary = (IDictionary)value;
            writer.WriteObjectBegin(dictionary.Count);
            foreach (DictionaryEntry entry in dictionary)
            {
                writer.WriteMember(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                writer.WriteValue(entry.Value, _valueType);
            }
            writer.WriteObjectEnd();
        }
    }

    // Plain objects: with [DataContract] its [DataMember]s, otherwise public fields and read-write properties,
    // less [IgnoreDataMember] and [NonSerialized] ones.
    public sealed class ObjectSerializer : TypeSerializer
    {
        private readonly Type _type;
        private readonly Dictionary<string, MemberInfo> _members = new Dictionary<string, MemberInfo>();

        public ObjectSerializer(Type type)
        {
            _type = type;
            var contract = type.IsDefined(typeof(DataContractAttribute), false);
            var flags = BindingFlags.Instance | BindingFlags.Public | (contract ? BindingFlags.NonPublic : 0);
            var members = type.GetFields(flags).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)).Cast<MemberInfo>()
                .Concat(type.GetProperties(flags).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 &&
                                                             (contract || p.GetGetMethod() != null && p.GetSetMethod() != null)));
            foreach (var member in members)
            {
                var dataMember = (DataMemberAttribute)member.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault();
                if (contract ? dataMember == null : member.IsDefined(typeof(IgnoreDataMemberAttribute), true))
                {
                    continue;
                }
                _members[dataMember != null && dataMember.Name != null ? dataMember.Name : member.Name] = member;
            }
        }

        public override Type SerializedType
        {
            get { return _type; }
        }

        public override object Deserialize(IJsonReader reader)
        {
            if (reader.Token == JsonToken.Null)
            {
                return null;
            }
            reader.ReadObjectBegin(false);
            var instance = Activator.CreateInstance(_type, true);
            while (reader.NextToken() && reader.Token != JsonToken.EndOfObject)
            {
                MemberInfo member;
                _members.TryGetValue(reader.Value.AsString, out member);
                reader.NextToken();
                var value = reader.Context.GetSerializerForType(member == null ? typeof(object) : MemberType(member)).Deserialize(reader);
                if (member is FieldInfo)
                {
                    ((FieldInfo)member).SetValue(instance, value);
                }
                else if (member != null)
                {
                    ((PropertyInfo)member).SetValue(instance, value, null);
                }
            }
            return instance;
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            writer.WriteObjectBegin(_members.Count);
            foreach (var pair in _members)
            {
                writer.WriteMember(pair.Key);
                var field = pair.Value as FieldInfo;
                writer.WriteValue(field != null ? field.GetValue(value) : ((PropertyInfo)pair.Value).GetValue(value, null), MemberType(pair.Value));
            }
            writer.WriteObjectEnd();
        }

        private static Type MemberType(MemberInfo member)
        {
            var field = member as FieldInfo;
            return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }
    }
}
