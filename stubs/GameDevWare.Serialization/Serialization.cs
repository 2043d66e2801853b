// Stand-in for GameDevWare.Serialization (Json & MessagePack serializer): reader/writer contracts, serializer lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GameDevWare.Serialization.Serializers;

namespace GameDevWare.Serialization
{
    public enum JsonToken
    {
        None,
        BeginArray,
        EndOfArray,
        BeginObject,
        EndOfObject,
        Member,
        Number,
        StringLiteral,
        Boolean,
        Null,
        EndOfStream
    }

    // Type information ("_type" members) is never written, so every call behaves as with SuppressTypeInformation.
    [Flags]
    public enum SerializationOptions
    {
        None = 0,
        SuppressTypeInformation = 1
    }

    public abstract class TypeSerializer
    {
        public abstract Type SerializedType { get; }

        public abstract object Deserialize(IJsonReader reader);

        public abstract void Serialize(IJsonWriter writer, object value);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public sealed class TypeSerializerAttribute : Attribute
    {
        public readonly Type SerializerType;

        public TypeSerializerAttribute(Type serializerType)
        {
            SerializerType = serializerType;
        }
    }

    // The reader stands on the first token of a value; TypeSerializer.Deserialize leaves it on the value's last token.
    public interface IJsonReader
    {
        SerializationContext Context { get; }
        JsonToken Token { get; }
        JsonValue Value { get; }
        bool NextToken();
    }

    public interface IJsonWriter
    {
        SerializationContext Context { get; }
        void WriteObjectBegin(int numberOfMembers);
        void WriteObjectEnd();
        void WriteArrayBegin(int numberOfItems);
        void WriteArrayEnd();
        void WriteMember(string memberName);
        void WriteString(string value);
        void WriteNumber(int value);
        void WriteNumber(long value);
        void WriteNumber(float value);
        void WriteNumber(double value);
        void WriteBoolean(bool value);
        void WriteNull();
    }

    public sealed class JsonValue
    {
        internal object Raw;

        public Type Type
        {
            get { return Raw == null ? typeof(object) : Raw.GetType(); }
        }

        public string AsString
        {
            get { return Raw == null ? null : Convert.ToString(Raw, CultureInfo.InvariantCulture); }
        }
    }

    public class SerializationContext
    {
        private readonly Dictionary<Type, TypeSerializer> _serializers = new Dictionary<Type, TypeSerializer>();

        public TypeSerializer GetSerializerForType(Type valueType)
        {
            TypeSerializer serializer;
            if (!_serializers.TryGetValue(valueType, out serializer))
            {
                serializer = CreateSerializer(Nullable.GetUnderlyingType(valueType) ?? valueType);
                _serializers[valueType] = serializer;
            }
            return serializer;
        }

        private static TypeSerializer CreateSerializer(Type type)
        {
            var attributes = type.GetCustomAttributes(typeof(TypeSerializerAttribute), true);
            if (attributes.Length > 0)
            {
                return (TypeSerializer)Activator.CreateInstance(((TypeSerializerAttribute)attributes[0]).SerializerType);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(object))
            {
                return new PrimitiveSerializer(type);
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                return new DictionarySerializer(type);
            }
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                return new ArraySerializer(type);
            }
            // A DateTime lands here and, having no public fields or read-write properties, is
            // written as an empty object and read back as default(DateTime), whereas the library
            // writes a DateTime as a date string.
            return new ObjectSerializer(type);
        }
    }

    public class JsonSerializationException : Exception
    {
        public JsonSerializationException(string message)
            : base(message)
        {
        }

        public static JsonSerializationException UnexpectedToken(IJsonReader reader, params JsonToken[] expectedTokens)
        {
            return new JsonSerializationException(string.Format("Unexpected token '{0}', expected '{1}'.", reader.Token,
                string.Join("', '", expectedTokens)));
        }
    }

    public static class JsonReaderExtensions
    {
        public static void ReadObjectBegin(this IJsonReader reader, bool nextToken)
        {
            Expect(reader, JsonToken.BeginObject, nextToken);
        }

        public static void ReadObjectEnd(this IJsonReader reader, bool nextToken)
        {
            Expect(reader, JsonToken.EndOfObject, nextToken);
        }

        private static void Expect(IJsonReader reader, JsonToken token, bool nextToken)
        {
            if (reader.Token != token)
            {
                throw JsonSerializationException.UnexpectedToken(reader, token);
            }
            if (nextToken)
            {
                reader.NextToken();
            }
        }
    }

    public static class JsonWriterExtensions
    {
        // The serializer is picked by the value's own type, so a subclass keeps its members and its [TypeSerializer].
        public static void WriteValue(this IJsonWriter writer, object value, Type valueType)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.Context.GetSerializerForType(value.GetType()).Serialize(writer, value);
        }
    }
}
