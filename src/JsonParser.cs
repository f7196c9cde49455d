using System.Collections.Generic;
using LitJson;

/// <summary>
/// Reads the server answers with LitJson. JsonDecode gives a Dictionary&lt;string,object&gt; for an
/// object, a List&lt;object&gt; for an array, and the plain value (string, int, long, double, bool or
/// null) for the values. success is false (and the result null) when LitJson refuses the text or
/// finds no value in it.
/// </summary>
public class JsonParser {

	public static object JsonDecode(string json, ref bool success) {
		success = false;
		JsonData data;
		try {
			data = JsonMapper.ToObject(json);
		} catch (JsonException) {
			return null;
		}

		if (data.GetJsonType() == JsonType.None) {
			return null;
		}

		success = true;
		return plainValue(data);
	}

	private static object plainValue(JsonData data) {
		if (data == null) {
			return null;
		}

		switch (data.GetJsonType()) {
			case JsonType.Object:
				Dictionary<string, object> result = new Dictionary<string, object>();
				foreach (string key in data.Keys) {
					result[key] = plainValue(data[key]);
				}
				return result;
			case JsonType.Array:
				List<object> list = new List<object>();
				for (int i = 0; i < data.Count; i++) {
					list.Add(plainValue(data[i]));
				}
				return list;
			case JsonType.String: return (string)data;
			case JsonType.Int: return (int)data;
			case JsonType.Long: return (long)data;
			case JsonType.Double: return (double)data;
			case JsonType.Boolean: return (bool)data;
			default: return null;
		}
	}
}
