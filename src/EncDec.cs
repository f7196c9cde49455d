using System;
using System.Text;

/// <summary>
/// Reversible encoding of the values (and key names) kept in PlayerPrefs: the UTF-8 bytes of the
/// text XORed with the bytes of the key, written as hexadecimal digits. The same text and key
/// always give the same result (PlayerPrefsEncrypted looks entries up by the encoded key name),
/// and a non-empty text never gives an empty result nor "0". Decrypt throws on text that is not
/// hexadecimal, as int.Parse does on text that is not a number.
/// </summary>
public class EncDec {

	public static string Encrypt(string plain, string key) {
		return Convert.ToHexString(xor(Encoding.UTF8.GetBytes(plain), key));
	}

	public static string Decrypt(string cipher, string key) {
		return Encoding.UTF8.GetString(xor(Convert.FromHexString(cipher), key));
	}

	private static byte[] xor(byte[] data, string key) {
		byte[] k = Encoding.UTF8.GetBytes(key);
		for (int i = 0; i < data.Length; i++) {
			data[i] ^= k[i % k.Length];
		}
		return data;
	}
}
