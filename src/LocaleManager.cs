using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The texts of the game, read from Resources/locale.txt: one "key=value" a line, lines starting
/// with # are comments, and "\n" in a value is a line break. A value names its placeholders as
/// {name}, and the getLiteral overloads fill them in. An unknown key comes back as itself, so team
/// names, numbers and texts already translated pass through unchanged.
/// </summary>
public class LocaleManager {

	private const string locale_resource = "locale";

	private static Dictionary<string, string> literals;

	/// <summary>
	/// (Re)reads the locale file. Without the file every key comes back as itself.
	/// </summary>
	public static void loadCurrentLocale() {
		Dictionary<string, string> loaded = new Dictionary<string, string>();

		TextAsset ta = Resources.Load(locale_resource) as TextAsset;
		if (ta != null && ta.text != null) {
			string[] lines = ta.text.Split('\n');
			foreach (string raw in lines) {
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) {
					continue;
				}
				int sep = line.IndexOf('=');
				if (sep <= 0) {
					continue;
				}
				string key = line.Substring(0, sep).Trim();
				string value = line.Substring(sep + 1).Trim().Replace("\\n", "\n");
				loaded[key] = value;
			}
		}

		literals = loaded;
	}

	public static string getLiteral(string key) {
		if (key == null) {
			return string.Empty;
		}
		if (literals == null) {
			loadCurrentLocale();
		}

		string value;
		if (literals.TryGetValue(key, out value)) {
			return value;
		}
		return key;
	}

	public static string getLiteral(string key, Dictionary<string, string> values) {
		string result = getLiteral(key);
		if (values != null) {
			foreach (KeyValuePair<string, string> pair in values) {
				result = fill(result, pair.Key, pair.Value);
			}
		}
		return result;
	}

	public static string getLiteral(string key, string placeholder, string value) {
		return fill(getLiteral(key), placeholder, value);
	}

	public static string getLiteral(string key, string placeholder1, string value1, string placeholder2, string value2) {
		return fill(fill(getLiteral(key), placeholder1, value1), placeholder2, value2);
	}

	private static string fill(string text, string placeholder, string value) {
		if (string.IsNullOrEmpty(placeholder)) {
			return text;
		}
		return text.Replace("{" + placeholder + "}", value ?? string.Empty);
	}
}
