/*
 * Holds serialized settings for animating one float shader property over time, plus a coroutine
 * that drives that property on a given Material.
 */
using System;
using System.Collections;

using UnityEngine;

[Serializable]
public class MaterialPropertyFloatInterpolationData {

	[SerializeField]
	private string m_property_name;

	[SerializeField]
	private float m_start_value;

	[SerializeField]
	private float m_end_value;

	[SerializeField]
	private float m_duration;

	[SerializeField]
	private AnimationCurve m_curve;

	public string PropertyName { get { return m_property_name; } }

	public float StartValue { get { return m_start_value; } }

	public float EndValue { get { return m_end_value; } }

	public float Duration { get { return m_duration; } }

	public AnimationCurve Curve { get { return m_curve; } }

	public IEnumerator interpolate_coroutine(Material target) {
		if (target == null) {
			yield break;
		}

		if (Duration <= 0f) {
			// can't interpolate to zero duration
			yield break;
		}

		float time = 0f;
		float t = 0f;

		// While Main.IsWorldPaused, neither the value nor the clock advances. Each frame sets the
		// value for the current t before advancing it. With Duration 2 and 0.5-second frames, the
		// sets use t 0, .25, .5 and .75, then the loop ends and the last line sets exactly
		// Curve(1).
		while (t < 1f) {
			if (!Main.IsWorldPaused) {
				if (target == null) {
					yield break;
				}

				target.SetFloat(PropertyName, Mathf.Lerp(StartValue, EndValue, Curve.Evaluate(t)));

				time += Time.deltaTime;
				t = time / Duration;
			}

			yield return new WaitForEndOfFrame();
		}

		if (target != null) {
			target.SetFloat(PropertyName, Mathf.Lerp(StartValue, EndValue, Curve.Evaluate(1f)));
		}
	}
}
