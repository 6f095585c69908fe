/*
 * Both curves share the Function signature, so a caller picks one through GetEasingFunction.
 */
using UnityEngine;

/// <summary>
/// Easing curves: each maps value 0..1 onto start..end.
/// </summary>
public static class EasingFunction {
	public enum Ease {
		Linear,
		EaseOutQuart
	}

	public delegate float Function(float start, float end, float value);

	public static float Linear(float start, float end, float value) {
		return Mathf.Lerp(start, end, value);
	}

	public static float EaseOutQuart(float start, float end, float value) {
		// Shifts value by -1, so 0 gives start and 1 gives end; with 0..10, value 0.5 gives 9.375.
		value--;
		end -= start;
		return -end * (value * value * value * value - 1) + start;
	}

	public static Function GetEasingFunction(Ease ease) {
		// Any other Ease, Linear included, gets Linear.
		if (ease == Ease.EaseOutQuart) {
			return EaseOutQuart;
		}
		return Linear;
	}
}
