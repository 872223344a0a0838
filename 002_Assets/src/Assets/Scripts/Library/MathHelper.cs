/*
 * Small numeric helpers: inclusive-range integer wrapping, double clamping and a randomly biased
 * lerp.
 */
using UnityEngine;

public static class MathHelperPC2 {

	public static int wrap(int value, int min, int max) {
		int range_size = max - min + 1;

		if (value < min) {
			// Shifts a below-range value up by whole range widths so the modulo stays
			// non-negative, e.g. wrap(-1, 0, 9) adds 10, giving 9.
			value += range_size * ((min - value) / range_size + 1);
		}

		return (min + (value - min) % range_size);
	}

	public static double clamp(double value, double min, double max) {
		if (value < min) {
			return min;
		}

		if (value > max) {
			return max;
		}

		return value;
	}

	public static float random_biased_lerp(float from, float to, float power) {
		return Mathf.Lerp(from, to, 1f - Mathf.Pow(UnityEngine.Random.value, power));
	}

}
