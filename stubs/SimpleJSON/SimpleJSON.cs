// Stand-in for SimpleJSON (JSONNode tree: JSONClass, JSONArray, JSONData); text is parsed by Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// Parsed text becomes the same JSONClass, JSONArray and JSONData tree as in SimpleJSON. One
    /// difference: on a JSONData or a bare JSONNode, either indexer here gives a JSONLazyCreator
    /// that compares equal to null. SimpleJSON's base node returns null itself.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public void Add(JSONNode aItem)
        {
            Add(null, aItem);
        }

        public virtual int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
            set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            set { SetNumber(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public virtual bool AsBool
        {
            // A numeric value reads as true only when it is not zero, so "0" gives false.
            // SimpleJSON instead falls back to non-empty text once bool.TryParse fails, which
            // makes "0" true.
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                {
                    return v;
                }
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d != 0;
                }
                return !string.IsNullOrEmpty(Value);
            }
            set { SetNumber(value ? "true" : "false"); }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        protected virtual void SetNumber(string literal)
        {
            Value = literal;
        }

        public static JSONNode Parse(string aJSON)
        {
            var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None };
            return FromToken(JToken.Load(reader));
        }

        private static JSONNode FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = new JSONClass();
                    foreach (var pair in (JObject)token)
                    {
                        obj.Add(pair.Key, FromToken(pair.Value));
                    }
                    return obj;
                case JTokenType.Array:
                    var array = new JSONArray();
                    foreach (var item in token)
                    {
                        array.Add(FromToken(item));
                    }
                    return array;
                case JTokenType.String:
                    return new JSONData((string)token);
                default:
                    return new JSONData(token.ToString(Formatting.None), false);
            }
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    public class JSONClass : JSONNode, IEnumerable
    {
        private readonly Dictionary<string, JSONNode> _dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return _dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
            }
            set { _dict[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                return aIndex < 0 || aIndex >= _dict.Count ? new JSONLazyCreator(this, null) : _dict.Values.ElementAt(aIndex);
            }
            set
            {
                if (aIndex >= 0 && aIndex < _dict.Count)
                {
                    _dict[_dict.Keys.ElementAt(aIndex)] = value;
                }
            }
        }

        public override int Count
        {
            get { return _dict.Count; }
        }

        /// <summary>
        /// An add without a key here uses the current count as its key (with two members, "2"). An
        /// empty string stays a real key. SimpleJSON stores an add with a null or empty key under a
        /// new GUID instead.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            _dict[aKey ?? _dict.Count.ToString(CultureInfo.InvariantCulture)] = aItem;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var pair in _dict)
            {
                yield return pair;
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            var first = true;
            foreach (var pair in _dict)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                sb.Append(JsonConvert.ToString(pair.Key)).Append(':');
                pair.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> _list = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= _list.Count ? new JSONLazyCreator(this, null) : _list[aIndex]; }
            set
            {
                if (aIndex < 0 || aIndex >= _list.Count)
                {
                    _list.Add(value);
                }
                else
                {
                    _list[aIndex] = value;
                }
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, null); }
            set { _list.Add(value); }
        }

        public override int Count
        {
            get { return _list.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            _list.Add(aItem);
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (var i = 0; i < _list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                _list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONData : JSONNode
    {
        private string _data;
        private bool _quoted;

        public JSONData(string aData)
            : this(aData, true)
        {
        }

        internal JSONData(string aData, bool quoted)
        {
            _data = aData;
            _quoted = quoted;
        }

        public override string Value
        {
            get { return _data; }
            set
            {
                _data = value;
                _quoted = true;
            }
        }

        protected override void SetNumber(string literal)
        {
            _data = literal;
            _quoted = false;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(_quoted ? JsonConvert.ToString(_data) : _data);
        }
    }

    // What a missing key or index yields: reads as empty/null, and setting a value on it adds it to the parent.
    internal class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode _parent;
        private readonly string _key;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            _parent = parent;
            _key = key;
        }

        public override string Value
        {
            get { return ""; }
            set { _parent.Add(_key, new JSONData(value)); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                var obj = new JSONClass();
                obj.Add(aKey, value);
                _parent.Add(_key, obj);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set
            {
                var array = new JSONArray();
                array.Add(value);
                _parent.Add(_key, array);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
            {
                this[0] = aItem;
            }
            else
            {
                this[aKey] = aItem;
            }
        }

        protected override void SetNumber(string literal)
        {
            _parent.Add(_key, new JSONData(literal, false));
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("\"\"");
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
