/*
 * Exponential ease-out: value 0 gives start, and value 1 gives start plus about 0.999 of the
 * range.
 */
using UnityEngine;

public class syvelinAnimatorEase {
	public enum EType {
		OutExpo,
	}

	public static float OutExpo(float start, float end, float value) {
		end -= start;
		return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
	}
}
