// Stand-in for the JSONObject library: a JSON object built field by field (AddField with string values) and
// written out by print() as compact JSON text (through the MiniJSON stand-in), fields in the order they were added.
using System.Collections.Generic;

public class JSONObject
{
	public enum Type { OBJECT }

	private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

	// The callers only build objects.
	public JSONObject(Type t)
	{
	}

	public void AddField(string name, string val)
	{
		fields[name] = val;
	}

	public string print()
	{
		return MiniJSON.Json.Serialize(fields);
	}
}
