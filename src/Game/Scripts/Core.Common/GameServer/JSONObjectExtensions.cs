/*
 * Adds a string field to a JSONObject after escaping it, so the stored text can sit inside a JSON
 * string literal as it is. Quotes, backslashes, newlines, carriage returns and tabs get their
 * short escapes.
 */
using System.Text;

public static class JSONObjectExtensions
{
    // JSONObject prints strings as stored, so text from outside is escaped before it goes in.
    public static void AddFieldEscaped(this JSONObject json, string name, string value)
    {
        json.AddField(name, Escape(value));
    }

    private static string Escape(string value)
    {
        // A null value goes through unchanged as null.
        if (value == null)
        {
            return null;
        }
        var sb = new StringBuilder(value.Length);
        foreach (var c in value)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        sb.AppendFormat("\\u{0:x4}", (int)c);
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }
}
