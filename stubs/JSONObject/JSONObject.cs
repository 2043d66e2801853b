// Stand-in for the JSONObject library (global JSONObject): builds objects/arrays and prints them as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public bool useInt;
    public long i;
    public bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY)
        {
            list = new List<JSONObject>();
        }
        if (t == Type.OBJECT)
        {
            keys = new List<string>();
        }
    }

    public void Add(string str)
    {
        Add(new JSONObject(Type.STRING) { str = str });
    }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY && type != Type.OBJECT)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
        }
        if (type == Type.OBJECT)
        {
            keys.Add(list.Count.ToString(CultureInfo.InvariantCulture));
        }
        list.Add(obj);
    }

    public void AddField(string name, string val)
    {
        AddField(name, new JSONObject(Type.STRING) { str = val });
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject(Type.BOOL) { b = val });
    }

    public void AddField(string name, int val)
    {
        AddField(name, (long)val);
    }

    public void AddField(string name, long val)
    {
        AddField(name, new JSONObject(Type.NUMBER) { i = val, n = val, useInt = true });
    }

    public void AddField(string name, float val)
    {
        AddField(name, new JSONObject(Type.NUMBER) { n = val, i = (long)val });
    }

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        // A null obj is stored as a null field here, while the library skips the field.
        list.Add(obj ?? new JSONObject());
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    // Strings are printed as stored, without escaping, as the library does (callers escape first where needed).
    private void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING:
                sb.Append('"').Append(str).Append('"');
                break;
            case Type.NUMBER:
                sb.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
            case Type.ARRAY:
                sb.Append(type == Type.OBJECT ? '{' : '[');
                for (var k = 0; k < list.Count; k++)
                {
                    if (k > 0)
                    {
                        sb.Append(',');
                    }
                    if (type == Type.OBJECT)
                    {
                        sb.Append('"').Append(keys[k]).Append("\":");
                    }
                    list[k].Print(sb);
                }
                sb.Append(type == Type.OBJECT ? '}' : ']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }
}
