// Stand-in for the JSONObject library: a JSON object built field by field (AddField with string values) and
// written out by print() as compact JSON text, fields in the order they were added.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, OBJECT }

	public Type type;
	private string str;
	private readonly List<string> keys = new List<string>();
	private readonly List<JSONObject> list = new List<JSONObject>();

	public JSONObject(Type t)
	{
		type = t;
	}

	// A null value is written as null.
	public void AddField(string name, string val)
	{
		JSONObject field = new JSONObject(val == null ? Type.NULL : Type.STRING);
		field.str = val;
		keys.Add(name);
		list.Add(field);
	}

	public string print()
	{
		StringBuilder builder = new StringBuilder();
		Print(builder);
		return builder.ToString();
	}

	private void Print(StringBuilder builder)
	{
		switch (type)
		{
			case Type.STRING:
				PrintString(builder, str);
				break;
			case Type.OBJECT:
				builder.Append('{');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
						builder.Append(',');
					PrintString(builder, keys[i]);
					builder.Append(':');
					list[i].Print(builder);
				}
				builder.Append('}');
				break;
			default:
				builder.Append("null");
				break;
		}
	}

	private static void PrintString(StringBuilder builder, string s)
	{
		builder.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ')
						builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					else
						builder.Append(c);
					break;
			}
		}
		builder.Append('"');
	}
}
