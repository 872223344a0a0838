/*
 * Timed boost: activations add seconds to a countdown, Update ticks it down while play runs, and
 * events announce activation and expiry. Value switches between the active and inactive configured
 * values. load and save keep the remaining time in SaveSystem across sessions.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class Boost : MonoBehaviour, IUtilityObject
{
	[SerializeField] private BoostType  m_type         = BoostType.Invalid;
	[SerializeField] private string     m_display_name = null;
	[SerializeField] private ResourceID m_widget_id    = ResourceID.None;
	[SerializeField] private float      m_utility      = 0f;

	[SerializeField] private float      m_active_value   = 0f;
	[SerializeField] private float      m_inactive_value = 0f;

	private float m_time_remaining = 0f;

	public static event Action<Boost, BoostActivationType, float> on_boost_activated_event;
	public static event Action<Boost>                             on_boost_deactivated_event;

	float IUtilityObject.Utility { get { return m_utility; } }

	public BoostType  BoostType { get { return m_type; } }
	public string     DisplayName { get { return m_display_name; } }
	public ResourceID WidgetID { get { return m_widget_id; } }

	public bool  IsActive                 { get { return TimeRemaining > 0f; } }
	/// <summary>
	/// Base duration from ABVariables for this type, scaled by 1 plus the BonusManager modifier; 60
	/// seconds with a 0.25 bonus gives 75. Any other type gets 0.
	/// </summary>
	public float ActivationDuration       { get { float dur = 0f; switch (BoostType) { case BoostType.ResourceMultiplier: dur = ABVariables.BOOST_DURATION_RESOURCE_MULTIPLIER.Value; break; case BoostType.MagnetClaw: dur = ABVariables.BOOST_DURATION_MAGNET_CLAW.Value; break; case BoostType.FastRope: dur = ABVariables.BOOST_DURATION_FAST_ROPE.Value; break; } return dur * (1f + MonoBehaviourSingleton<BonusManager>.Instance.get_boost_duration_modifier(BoostType)); } }
	public float ActivationDurationIAP    { get { switch (BoostType) { case BoostType.ResourceMultiplier: { return ABVariables.BOOST_DURATION_IAP_RESOURCE_MULTIPLIER.Value; } case BoostType.MagnetClaw: { return ABVariables.BOOST_DURATION_IAP_MAGNET_CLAW.Value; } case BoostType.FastRope: { return ABVariables.BOOST_DURATION_IAP_FAST_ROPE.Value; } } return 0f; } }
	/// <summary>
	/// The setter clamps at 0, so a frame that overshoots never leaves a negative remainder.
	/// </summary>
	public float TimeRemaining            { get { return m_time_remaining; } private set { m_time_remaining = Mathf.Max(value, 0f); } }
	public float Value                    { get { return IsActive ? m_active_value : m_inactive_value; } }

	/// <summary>
	/// The type number is padded to two digits, so type 3 gives Boost03::TimeRemaining.
	/// </summary>
	private string TimeRemainingSaveKey   { get { return "Boost" + ((int)BoostType).ToString("00") + "::TimeRemaining"; } }

	/// <summary>
	/// Calls are compiled in only when UNITY_EDITOR or DEBUG is defined. It leaves one frame of
	/// time and ticks once, so when nothing is paused the normal expiry path and event run.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional ("DEBUG")]
	public void debug_deactivate()
	{
		TimeRemaining = Time.deltaTime;
		Update();
	}

	/// <summary>
	/// Explicit seconds take priority; otherwise shop activations use the IAP duration and all
	/// others use the bonus-scaled one. Time is added, so repeated activations stack.
	/// </summary>
	public virtual void activate(BoostActivationType activation_type, float? seconds = null)
	{
		float val = seconds ?? (activation_type == BoostActivationType.Shop ? ActivationDurationIAP : ActivationDuration);

		TimeRemaining += val;

		if (on_boost_activated_event != null)
		{
			on_boost_activated_event(this, activation_type, val);
		}
	}

	public void load()
	{
		TimeRemaining = SaveSystem.get_float(TimeRemainingSaveKey, 0f);
	}

	public void save()
	{
		SaveSystem.set_float(TimeRemainingSaveKey, TimeRemaining);
	}

	/// <summary>
	/// Skipped while the world or BoostManager is paused, while a claw swap is pending, or once
	/// expired. Because an expired boost returns early, the deactivated event fires only on the
	/// frame the time reaches 0.
	/// </summary>
	private void Update()
	{
		if (Main.IsWorldPaused || MonoBehaviourSingleton<BoostManager>.Instance.IsPaused || MonoBehaviourSingleton<ClawManager>.Instance.PendingSwap || !IsActive)
		{
			return;
		}

		TimeRemaining -= Time.deltaTime;

		if (!IsActive && on_boost_deactivated_event != null)
		{
			on_boost_deactivated_event(this);
		}
	}

	protected virtual void Awake() {}
}
