using UnityEngine;

/// <summary>
/// Helpers shared by the GUI controllers.
/// </summary>
public class GuiStaticFunctions {

	private static Color red = new Color(0.85f, 0.15f, 0.1f);
	private static Color yellow = new Color(0.95f, 0.85f, 0.1f);
	private static Color green = new Color(0.2f, 0.8f, 0.2f);

	/// <summary>
	/// Colour of an energy or quality bar for a value from 0 to 100: red when low, through yellow
	/// at 50, to green when high. Values outside the range take the colour of the nearer end.
	/// </summary>
	public static Color getColorBarra(float value) {
		float v = Mathf.Clamp(value, 0f, 100f) / 100f;
		if (v < 0.5f) {
			return Color.Lerp(red, yellow, v * 2f);
		}
		return Color.Lerp(yellow, green, (v - 0.5f) * 2f);
	}
}
