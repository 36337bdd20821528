// Replacement of the scripts' JSON class, JSONObject (not part of the engine), parsing with System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>
/// Wraps a cloned System.Text.Json element: key lookups on non-objects or on missing keys give
/// null, and the bool conversion tests only for null.
/// </summary>
public class JSONObject
{
	readonly JsonElement element;

	public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement.Clone()) { }
	JSONObject(JsonElement element) { this.element = element; }

	public JSONObject this[string key]
	{
		get
		{
			JsonElement value;
			return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? new JSONObject(value) : null;
		}
	}

	public JSONObject GetField(string key) { return this[key]; }
	public JSONObject this[int index] { get { return new JSONObject(element[index]); } }

	public int Count
	{
		get
		{
			if (element.ValueKind == JsonValueKind.Array) return element.GetArrayLength();
			return element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Count() : 0;
		}
	}

	public List<string> keys
	{
		get { return element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Select(p => p.Name).ToList() : null; }
	}

	public string str { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : null; } }
	public bool b { get { return element.ValueKind == JsonValueKind.True; } }

	public static implicit operator bool(JSONObject o) { return !ReferenceEquals(o, null); }
	public override string ToString() { return element.GetRawText(); }
}
