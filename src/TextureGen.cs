using UnityEngine;

/// <summary>
/// Builds the body texture of a player: the head (skin, hair, beard, eyes, mouth) in the top
/// quarter, the shirt in the middle with the number on the back half, and the shorts at the
/// bottom. The shirt takes the team's dorsal colour (hex "RRGGBB"), the number is drawn in black
/// or white, whichever stands out, and the trims follow the kit index (0..60 a flag, 61 and 62
/// the alternative kits). Every setFace makes a new readable Texture2D: the personalizer destroys
/// the one it replaces.
/// </summary>
public class TextureGen : MonoBehaviour {

	private const int size = 128;

	private Texture2D last_texture;

	private static Color[] skin_colors = new Color[] {
		new Color(0.96f, 0.80f, 0.69f),
		new Color(0.91f, 0.72f, 0.58f),
		new Color(0.80f, 0.60f, 0.45f),
		new Color(0.65f, 0.46f, 0.33f),
		new Color(0.48f, 0.33f, 0.22f),
		new Color(0.33f, 0.22f, 0.15f)
	};

	private static Color[] hair_colors = new Color[] {
		new Color(0.08f, 0.07f, 0.06f),
		new Color(0.25f, 0.16f, 0.10f),
		new Color(0.45f, 0.30f, 0.17f),
		new Color(0.85f, 0.70f, 0.40f),
		new Color(0.60f, 0.25f, 0.10f),
		new Color(0.60f, 0.60f, 0.60f)
	};

	private static Color[] eye_colors = new Color[] {
		new Color(0.30f, 0.20f, 0.12f),
		new Color(0.25f, 0.45f, 0.70f),
		new Color(0.30f, 0.50f, 0.30f),
		new Color(0.10f, 0.10f, 0.10f)
	};

	private static Color[] trim_colors = new Color[] {
		Color.white,
		Color.black,
		new Color(0.80f, 0.10f, 0.10f),
		new Color(0.10f, 0.20f, 0.70f),
		new Color(0.95f, 0.80f, 0.10f),
		new Color(0.10f, 0.55f, 0.20f)
	};

	// 3x5 block digits, top row first
	private static string[] digits = new string[] {
		"111101101101111",
		"010110010010111",
		"111001111100111",
		"111001111001111",
		"101101111001001",
		"111100111001111",
		"111100111101111",
		"111001001001001",
		"111101111101111",
		"111101111001111"
	};

	public void setFace(int skin, int bear, int eyes, int hair_color, int hair_style, int mouth, string dorsal_color, int dorsal, int kit) {
		int s = size;
		Color[] pixels = new Color[s * s];

		Color skin_c = pick(skin_colors, skin);
		Color hair_c = pick(hair_colors, hair_color);
		Color eye_c = pick(eye_colors, eyes);
		Color shirt_c = parseHex(dorsal_color);
		Color trim_c;
		if (kit == 61) {
			trim_c = Color.white;
		} else if (kit == 62) {
			trim_c = Color.black;
		} else {
			trim_c = pick(trim_colors, kit);
		}
		Color number_c = (shirt_c.r * 0.299f + shirt_c.g * 0.587f + shirt_c.b * 0.114f) > 0.5f ? Color.black : Color.white;

		int shorts_top = s / 4;
		int head_bottom = s * 3 / 4;

		// shorts, shirt (with a trim band at the collar and the hem) and head
		fill(pixels, s, 0, 0, s, shorts_top, Color.Lerp(shirt_c, trim_c, 0.6f));
		fill(pixels, s, 0, shorts_top, s, head_bottom, shirt_c);
		fill(pixels, s, 0, shorts_top, s, shorts_top + s / 32, trim_c);
		fill(pixels, s, 0, head_bottom - s / 32, s, head_bottom, trim_c);
		fill(pixels, s, 0, head_bottom, s, s, skin_c);

		// the face is the left half of the head, the back of the head the right half
		int face_w = s / 2;
		int head_h = s - head_bottom;

		if (hair_style > 0) {
			int hair_h = head_h / 4 + (hair_style % 3) * head_h / 12;
			fill(pixels, s, 0, s - hair_h, s, s, hair_c);
			fill(pixels, s, face_w, head_bottom + head_h / 3, s, s, hair_c);
		}

		int eye_y = head_bottom + head_h * 3 / 5;
		int eye_size = Mathf.Max(1, s / 32);
		fill(pixels, s, face_w / 3 - eye_size, eye_y, face_w / 3 + eye_size, eye_y + eye_size, eye_c);
		fill(pixels, s, face_w * 2 / 3 - eye_size, eye_y, face_w * 2 / 3 + eye_size, eye_y + eye_size, eye_c);

		if (bear > 0) {
			int beard_h = head_h / 5 + (bear % 3) * head_h / 15;
			fill(pixels, s, face_w / 6, head_bottom, face_w * 5 / 6, head_bottom + beard_h, hair_c);
		}

		int mouth_half = face_w / 8 + (mouth % 3) * face_w / 32;
		int mouth_y = head_bottom + head_h / 4;
		fill(pixels, s, face_w / 2 - mouth_half, mouth_y, face_w / 2 + mouth_half, mouth_y + Mathf.Max(1, s / 64), new Color(0.55f, 0.20f, 0.20f));

		drawNumber(pixels, s, dorsal, number_c, face_w, shorts_top + s / 16, s - face_w, head_bottom - shorts_top - s / 8);

		Texture2D tex = new Texture2D(s, s);
		tex.SetPixels(pixels);
		tex.Apply();

		last_texture = tex;
	}

	/// <summary>
	/// With an empty name, or when use_last is set: the texture of the last setFace. Otherwise null.
	/// </summary>
	public Texture getCachedTexture(string name, bool use_last) {
		if (string.IsNullOrEmpty(name)) {
			return last_texture;
		}

		return use_last ? last_texture : null;
	}

	private void drawNumber(Color[] pixels, int s, int number, Color c, int x0, int y0, int w, int h) {
		if (number < 0) {
			return;
		}
		string text = number.ToString();
		int cols = text.Length * 4 - 1;
		int block = Mathf.Max(1, Mathf.Min(w / (cols + 2), h / 7));
		int startx = x0 + (w - cols * block) / 2;
		int starty = y0 + (h - 5 * block) / 2;

		for (int d = 0; d < text.Length; d++) {
			string glyph = digits[text[d] - '0'];
			for (int row = 0; row < 5; row++) {
				for (int col = 0; col < 3; col++) {
					if (glyph[row * 3 + col] == '1') {
						int px = startx + (d * 4 + col) * block;
						int py = starty + (4 - row) * block;
						fill(pixels, s, px, py, px + block, py + block, c);
					}
				}
			}
		}
	}

	private static void fill(Color[] pixels, int s, int x1, int y1, int x2, int y2, Color c) {
		x1 = Mathf.Clamp(x1, 0, s);
		x2 = Mathf.Clamp(x2, 0, s);
		y1 = Mathf.Clamp(y1, 0, s);
		y2 = Mathf.Clamp(y2, 0, s);
		for (int y = y1; y < y2; y++) {
			for (int x = x1; x < x2; x++) {
				pixels[y * s + x] = c;
			}
		}
	}

	private static Color pick(Color[] palette, int index) {
		return palette[Mathf.Abs(index) % palette.Length];
	}

	private static Color parseHex(string hex) {
		if (hex != null) {
			hex = hex.Trim().TrimStart('#');
			int value;
			if (hex.Length >= 6 && int.TryParse(hex.Substring(0, 6), System.Globalization.NumberStyles.HexNumber, null, out value)) {
				return new Color(((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
			}
		}
		return Color.white;
	}
}
