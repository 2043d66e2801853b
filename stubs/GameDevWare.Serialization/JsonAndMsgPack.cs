// Stand-in for GameDevWare.Serialization's Json and MsgPack entry points: text via Newtonsoft.Json, binary via MessagePack.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MessagePack;
using Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    public static class Json
    {
        public static string SerializeToString(object value)
        {
            var tokens = TokenWriter.Write(value);
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text))
            {
                foreach (var token in tokens)
                {
                    switch (token.Kind)
                    {
                        case JsonToken.BeginObject: writer.WriteStartObject(); break;
                        case JsonToken.EndOfObject: writer.WriteEndObject(); break;
                        case JsonToken.BeginArray: writer.WriteStartArray(); break;
                        case JsonToken.EndOfArray: writer.WriteEndArray(); break;
                        case JsonToken.Member: writer.WritePropertyName((string)token.Value); break;
                        default: writer.WriteValue(token.Value); break;
                    }
                }
            }
            return text.ToString();
        }

        public static T Deserialize<T>(string jsonString)
        {
            return TokenReader.Read<T>(ReadTokens(jsonString));
        }

        private static IEnumerable<Token> ReadTokens(string jsonString)
        {
            var reader = new JsonTextReader(new StringReader(jsonString))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double
            };
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject: yield return new Token(JsonToken.BeginObject, null); break;
                    case Newtonsoft.Json.JsonToken.EndObject: yield return new Token(JsonToken.EndOfObject, null); break;
                    case Newtonsoft.Json.JsonToken.StartArray: yield return new Token(JsonToken.BeginArray, null); break;
                    case Newtonsoft.Json.JsonToken.EndArray: yield return new Token(JsonToken.EndOfArray, null); break;
                    case Newtonsoft.Json.JsonToken.PropertyName: yield return new Token(JsonToken.Member, reader.Value); break;
                    case Newtonsoft.Json.JsonToken.Integer:
                    case Newtonsoft.Json.JsonToken.Float: yield return new Token(JsonToken.Number, reader.Value); break;
                    case Newtonsoft.Json.JsonToken.String: yield return new Token(JsonToken.StringLiteral, reader.Value); break;
                    case Newtonsoft.Json.JsonToken.Boolean: yield return new Token(JsonToken.Boolean, reader.Value); break;
                    case Newtonsoft.Json.JsonToken.Null:
                    case Newtonsoft.Json.JsonToken.Undefined: yield return new Token(JsonToken.Null, null); break;
                }
            }
        }
    }

    public static class MsgPack
    {
        public static void Serialize<T>(T objectToSerialize, Stream msgPackOutput, SerializationOptions options)
        {
            var tokens = TokenWriter.Write(objectToSerialize);
            var buffer = new ArrayBufferWriter<byte>();
            var writer = new MessagePackWriter(buffer);
            for (var i = 0; i < tokens.Count; i++)
            {
                var value = tokens[i].Value;
                switch (tokens[i].Kind)
                {
                    case JsonToken.BeginObject: writer.WriteMapHeader(CountItems(tokens, i)); break;
                    case JsonToken.BeginArray: writer.WriteArrayHeader(CountItems(tokens, i)); break;
                    case JsonToken.Member:
                    case JsonToken.StringLiteral: writer.Write((string)value); break;
                    case JsonToken.Boolean: writer.Write((bool)value); break;
                    case JsonToken.Null: writer.WriteNil(); break;
                    case JsonToken.Number:
                        if (value is float)
                        {
                            writer.Write((float)value);
                        }
                        else if (value is double)
                        {
                            writer.Write((double)value);
                        }
                        else
                        {
                            writer.Write(Convert.ToInt64(value));
                        }
                        break;
                }
            }
            writer.Flush();
            msgPackOutput.Write(buffer.WrittenSpan);
        }

        public static T Deserialize<T>(Stream msgPackInput, SerializationOptions options)
        {
            var bytes = new MemoryStream();
            msgPackInput.CopyTo(bytes);
            var reader = new MessagePackReader(new ReadOnlyMemory<byte>(bytes.ToArray()));
            var tokens = new List<Token>();
            if (!reader.End)
            {
                ReadValue(ref reader, tokens);
            }
            return TokenReader.Read<T>(tokens);
        }

        // Number of members or items of the object or array that begins at tokens[begin].
        private static int CountItems(List<Token> tokens, int begin)
        {
            var depth = 0;
            var count = 0;
            for (var i = begin + 1; ; i++)
            {
                var kind = tokens[i].Kind;
                if (kind == JsonToken.EndOfObject || kind == JsonToken.EndOfArray)
                {
                    if (depth == 0)
                    {
                        return count;
                    }
                    depth--;
                    continue;
                }
                if (depth == 0 && kind != JsonToken.Member)
                {
                    count++;
                }
                if (kind == JsonToken.BeginObject || kind == JsonToken.BeginArray)
                {
                    depth++;
                }
            }
        }

        private static void ReadValue(ref MessagePackReader reader, List<Token> tokens)
        {
            switch (reader.NextMessagePackType)
            {
                case MessagePackType.Map:
                    var members = reader.ReadMapHeader();
                    tokens.Add(new Token(JsonToken.BeginObject, null));
                    for (var i = 0; i < members; i++)
                    {
                        tokens.Add(new Token(JsonToken.Member, reader.ReadString()));
                        ReadValue(ref reader, tokens);
                    }
                    tokens.Add(new Token(JsonToken.EndOfObject, null));
                    break;
                case MessagePackType.Array:
                    var items = reader.ReadArrayHeader();
                    tokens.Add(new Token(JsonToken.BeginArray, null));
                    for (var i = 0; i < items; i++)
                    {
                        ReadValue(ref reader, tokens);
                    }
                    tokens.Add(new Token(JsonToken.EndOfArray, null));
                    break;
                case MessagePackType.Integer:
                    tokens.Add(new Token(JsonToken.Number,
                        reader.NextCode == MessagePackCode.UInt64 ? (object)reader.ReadUInt64() : reader.ReadInt64()));
                    break;
                case MessagePackType.Float:
                    tokens.Add(new Token(JsonToken.Number, reader.ReadDouble()));
                    break;
                case MessagePackType.String:
                    tokens.Add(new Token(JsonToken.StringLiteral, reader.ReadString()));
                    break;
                case MessagePackType.Boolean:
                    tokens.Add(new Token(JsonToken.Boolean, reader.ReadBoolean()));
                    break;
                default:
                    reader.Skip();
                    tokens.Add(new Token(JsonToken.Null, null));
                    break;
            }
        }
    }

    internal struct Token
    {
        public readonly JsonToken Kind;
        public readonly object Value;

        public Token(JsonToken kind, object value)
        {
            Kind = kind;
            Value = value;
        }
    }

    internal sealed class TokenReader : IJsonReader
    {
        private readonly IEnumerator<Token> _tokens;
        private readonly JsonValue _value = new JsonValue();

        private TokenReader(IEnumerable<Token> tokens)
        {
            _tokens = tokens.GetEnumerator();
            Context = new SerializationContext();
        }

        public SerializationContext Context { get; private set; }

        public JsonToken Token { get; private set; }

        public JsonValue Value
        {
            get { return _value; }
        }

        public bool NextToken()
        {
            if (!_tokens.MoveNext())
            {
                Token = JsonToken.EndOfStream;
                _value.Raw = null;
                return false;
            }
            Token = _tokens.Current.Kind;
            _value.Raw = _tokens.Current.Value;
            return true;
        }

        public static T Read<T>(IEnumerable<Token> tokens)
        {
            var reader = new TokenReader(tokens);
            if (!reader.NextToken())
            {
                return default(T);
            }
            var value = reader.Context.GetSerializerForType(typeof(T)).Deserialize(reader);
            return value == null ? default(T) : (T)value;
        }
    }

    internal sealed class TokenWriter : IJsonWriter
    {
        private readonly List<Token> _tokens = new List<Token>();

        private TokenWriter()
        {
            Context = new SerializationContext();
        }

        public SerializationContext Context { get; private set; }

        public static List<Token> Write(object value)
        {
            var writer = new TokenWriter();
            writer.WriteValue(value, value == null ? typeof(object) : value.GetType());
            return writer._tokens;
        }

        public void WriteObjectBegin(int numberOfMembers) { Add(JsonToken.BeginObject, null); }
        public void WriteObjectEnd() { Add(JsonToken.EndOfObject, null); }
        public void WriteArrayBegin(int numberOfItems) { Add(JsonToken.BeginArray, null); }
        public void WriteArrayEnd() { Add(JsonToken.EndOfArray, null); }
        public void WriteMember(string memberName) { Add(JsonToken.Member, memberName); }
        public void WriteString(string value) { Add(value == null ? JsonToken.Null : JsonToken.StringLiteral, value); }
        public void WriteNumber(int value) { Add(JsonToken.Number, value); }
        public void WriteNumber(long value) { Add(JsonToken.Number, value); }
        public void WriteNumber(float value) { Add(JsonToken.Number, value); }
        public void WriteNumber(double value) { Add(JsonToken.Number, value); }
        public void WriteBoolean(bool value) { Add(JsonToken.Boolean, value); }
        public void WriteNull() { Add(JsonToken.Null, null); }

        private void Add(JsonToken kind, object value)
        {
            _tokens.Add(new Token(kind, value));
        }
    }
}
