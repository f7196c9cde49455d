using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A small JSON reader for the server answers. JsonDecode gives a Dictionary&lt;string,object&gt;
/// for an object, a List&lt;object&gt; for an array, and string, double, bool or null for the
/// values. success is false (and the result null) when the text is not one whole JSON value:
/// empty text, bad syntax or text left over after the value.
/// </summary>
public static class JsonParser {

	public static object JsonDecode(string json, ref bool success) {
		success = false;
		if (string.IsNullOrEmpty(json)) {
			return null;
		}

		int index = 0;
		bool ok = true;
		object value = parseValue(json, ref index, ref ok);
		skipWhitespace(json, ref index);

		if (!ok || index != json.Length) {
			return null;
		}

		success = true;
		return value;
	}

	private static object parseValue(string json, ref int index, ref bool ok) {
		skipWhitespace(json, ref index);
		if (index >= json.Length) {
			ok = false;
			return null;
		}

		char c = json[index];
		if (c == '{') {
			return parseObject(json, ref index, ref ok);
		}
		if (c == '[') {
			return parseArray(json, ref index, ref ok);
		}
		if (c == '"') {
			return parseString(json, ref index, ref ok);
		}
		if (c == '-' || (c >= '0' && c <= '9')) {
			return parseNumber(json, ref index, ref ok);
		}
		if (matchWord(json, ref index, "true")) {
			return true;
		}
		if (matchWord(json, ref index, "false")) {
			return false;
		}
		if (matchWord(json, ref index, "null")) {
			return null;
		}

		ok = false;
		return null;
	}

	private static Dictionary<string, object> parseObject(string json, ref int index, ref bool ok) {
		Dictionary<string, object> result = new Dictionary<string, object>();
		index++; // {

		skipWhitespace(json, ref index);
		if (index < json.Length && json[index] == '}') {
			index++;
			return result;
		}

		while (ok) {
			skipWhitespace(json, ref index);
			if (index >= json.Length || json[index] != '"') {
				ok = false;
				break;
			}
			string key = parseString(json, ref index, ref ok);
			if (!ok) {
				break;
			}

			skipWhitespace(json, ref index);
			if (index >= json.Length || json[index] != ':') {
				ok = false;
				break;
			}
			index++;

			object value = parseValue(json, ref index, ref ok);
			if (!ok) {
				break;
			}
			result[key] = value;

			skipWhitespace(json, ref index);
			if (index < json.Length && json[index] == ',') {
				index++;
			} else if (index < json.Length && json[index] == '}') {
				index++;
				return result;
			} else {
				ok = false;
			}
		}

		return null;
	}

	private static List<object> parseArray(string json, ref int index, ref bool ok) {
		List<object> result = new List<object>();
		index++; // [

		skipWhitespace(json, ref index);
		if (index < json.Length && json[index] == ']') {
			index++;
			return result;
		}

		while (ok) {
			object value = parseValue(json, ref index, ref ok);
			if (!ok) {
				break;
			}
			result.Add(value);

			skipWhitespace(json, ref index);
			if (index < json.Length && json[index] == ',') {
				index++;
			} else if (index < json.Length && json[index] == ']') {
				index++;
				return result;
			} else {
				ok = false;
			}
		}

		return null;
	}

	private static string parseString(string json, ref int index, ref bool ok) {
		StringBuilder sb = new StringBuilder();
		index++; // opening quote

		while (index < json.Length) {
			char c = json[index++];
			if (c == '"') {
				return sb.ToString();
			}
			if (c != '\\') {
				sb.Append(c);
				continue;
			}

			if (index >= json.Length) {
				break;
			}
			char e = json[index++];
			switch (e) {
				case '"': sb.Append('"'); break;
				case '\\': sb.Append('\\'); break;
				case '/': sb.Append('/'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					int code;
					if (index + 4 > json.Length ||
						!int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) {
						ok = false;
						return null;
					}
					sb.Append((char)code);
					index += 4;
					break;
				default:
					ok = false;
					return null;
			}
		}

		// no closing quote
		ok = false;
		return null;
	}

	private static object parseNumber(string json, ref int index, ref bool ok) {
		int start = index;
		while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0) {
			index++;
		}

		double number;
		if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
			ok = false;
			return null;
		}
		return number;
	}

	private static bool matchWord(string json, ref int index, string word) {
		if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0) {
			index += word.Length;
			return true;
		}
		return false;
	}

	private static void skipWhitespace(string json, ref int index) {
		while (index < json.Length && char.IsWhiteSpace(json[index])) {
			index++;
		}
	}
}
