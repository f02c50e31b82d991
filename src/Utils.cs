using UnityEngine;

public static class Utils {
	/// <summary>
	/// r, g and b are 0-255 channel values; a is taken as given (1 is opaque).
	/// </summary>
	public static Color RGBAToColor(float r, float g, float b, float a) {
		return new Color(r / 255f, g / 255f, b / 255f, a);
	}
}
