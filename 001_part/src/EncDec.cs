using System;
using System.Text;

/// <summary>
/// Reversible encoding of the values (and key names) kept in PlayerPrefs. The UTF-8 bytes of the
/// text are XORed with the bytes of the key, behind one check byte, and written as Base64 with the
/// URL alphabet and no padding, so the result only holds letters, digits, '-' and '_'.
/// The same text and key always give the same result (PlayerPrefsEncrypted looks entries up by
/// the encoded key name), and the result is never empty nor "0", even for an empty text.
/// </summary>
public static class EncDec {

	/// <summary>
	/// What Decrypt gives for a text it did not make: a number for the int.Parse callers, not "1"
	/// for the unlock checks, and one character for GetBool's Substring(0,1).
	/// </summary>
	private const string invalid_value = "0";

	public static string Encrypt(string plain, string key) {
		byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
		byte[] k = keyBytes(key);

		byte[] result = new byte[data.Length + 1];
		result[0] = checksum(data, k);
		for (int i = 0; i < data.Length; i++) {
			result[i + 1] = (byte)(data[i] ^ k[i % k.Length] ^ (byte)(i * 31));
		}

		return Convert.ToBase64String(result).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	public static string Decrypt(string cipher, string key) {
		if (string.IsNullOrEmpty(cipher)) {
			return invalid_value;
		}

		byte[] result;
		try {
			string b64 = cipher.Trim().Replace('-', '+').Replace('_', '/');
			switch (b64.Length % 4) {
				case 2: b64 += "=="; break;
				case 3: b64 += "="; break;
			}
			result = Convert.FromBase64String(b64);
		} catch (FormatException) {
			return invalid_value;
		}

		if (result.Length < 1) {
			return invalid_value;
		}

		byte[] k = keyBytes(key);
		byte[] data = new byte[result.Length - 1];
		for (int i = 0; i < data.Length; i++) {
			data[i] = (byte)(result[i + 1] ^ k[i % k.Length] ^ (byte)(i * 31));
		}

		if (checksum(data, k) != result[0]) {
			return invalid_value;
		}

		try {
			return new UTF8Encoding(false, true).GetString(data);
		} catch (ArgumentException) {
			return invalid_value;
		}
	}

	private static byte[] keyBytes(string key) {
		byte[] k = Encoding.UTF8.GetBytes(key ?? string.Empty);
		if (k.Length == 0) {
			k = new byte[] { 0x5A };
		}
		return k;
	}

	/// <summary>
	/// One byte that ties the plain bytes to the key, so that text encoded under another key (or
	/// not encoded at all) is refused by Decrypt.
	/// </summary>
	private static byte checksum(byte[] data, byte[] k) {
		int sum = 0x2D;
		for (int i = 0; i < k.Length; i++) {
			sum = (sum * 33 + k[i]) & 0xFF;
		}
		for (int i = 0; i < data.Length; i++) {
			sum = (sum * 33 + data[i]) & 0xFF;
		}
		return (byte)sum;
	}
}
