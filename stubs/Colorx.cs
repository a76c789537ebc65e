// Stand-in for the Colorx colour helper: blends two colours by the clamped factor.
using UnityEngine;

public static class Colorx
{
	public static Color Slerp(Color a, Color b, float t) => Color.Lerp(a, b, t);
}
