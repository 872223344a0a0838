/*
 * Displays one mission slot: an unavailable message when the slot has no mission, otherwise the
 * objective, reward, skip cost and an animated progress bar. populate resets every display, stores
 * the slot, slides the widget in from the left the first time a slot with a mission is shown, and
 * marks the slot viewed. collect_reward, once progress reaches 1, plays the completion widget,
 * waits for any slide to end, shows reward flyoffs, consumes the rewards and slides the widget out
 * to the right. When that slide finishes the widget hides itself and raises the static dismiss
 * event; compare_widgets gives the order for sorting widgets.
 */
using System;
using System.Collections;
using UnityEngine;

public class WidgetMission : MonoBehaviour
{
	public static event Action<WidgetMission> on_widget_mission_dismiss_event;

	public MissionSlot MissionSlot { get; private set; }

	/// <summary>
	/// Widgets without a slot sort last, slots holding a mission before empty slots, empty slots by
	/// ascending UnlockLevel, and missions by shifting Index; empty slots unlocking at 5 and 10
	/// follow every mission, 5 first.
	/// </summary>
	public static int compare_widgets(WidgetMission x, WidgetMission y)
	{
		if (x.MissionSlot == null)
		{
			if (y.MissionSlot == null)
			{
				return 0;
			}
			return 1;
		}
		if (y.MissionSlot == null)
		{
			return -1;
		}
		if (x.MissionSlot.Mission == null && y.MissionSlot.Mission == null)
		{
			return x.MissionSlot.UnlockLevel.CompareTo(y.MissionSlot.UnlockLevel);
		}
		if (x.MissionSlot.Mission == null && y.MissionSlot.Mission != null)
		{
			return 1;
		}
		if (y.MissionSlot.Mission == null)
		{
			return -1;
		}
		return x.WidgetShifting.Index.CompareTo(y.WidgetShifting.Index);
	}

	/// <summary>
	/// True while the completion widget is visible or a slide is running.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			return m_widget_complete.gameObject.activeInHierarchy || m_widget_shifting.IsShifting;
		}
	}

	public WidgetShifting WidgetShifting
	{
		get
		{
			return m_widget_shifting;
		}
	}

	public void populate(MissionSlot mission_slot, float shift_delay = 0f)
	{
		// Every display is hidden first so only the branch chosen below turns its own parts back
		// on.
		hide_displays();
		MissionSlot = mission_slot;
		// While the widget is inactive the bar is set straight to the current progress, leaving
		// the fill coroutine nothing to animate.
		if (!base.gameObject.activeSelf && MissionSlot.Mission != null)
		{
			m_progress_label.text = StringDefinitions.build_progress(MissionSlot.Mission.Objective, 0);
			m_progress_sprite.value = MissionSlot.Mission.Objective.Progress;
		}
		// An unviewed slot with a mission slides in from the left after shift_delay; otherwise it
		// snaps to center unless a slide is already running, which is left to finish.
		if (!MissionSlot.Viewed && MissionSlot.Mission != null)
		{
			m_widget_shifting.shift_horizontal(WidgetShifting.Position.Left, WidgetShifting.Position.Center, shift_delay);
		}
		else if (!m_widget_shifting.IsShifting)
		{
			m_widget_shifting.shift_horizontal(WidgetShifting.Position.Center, WidgetShifting.Position.Center, 0f);
		}
		if (MissionSlot.Mission == null)
		{
			display_unavailable();
		}
		else
		{
			display_mission();
		}
		// Set last so display_mission still sees the unviewed state for the new badge and the
		// button.
		MissionSlot.Viewed = true;
	}

	public void on_skip_click()
	{
		MissionSlot.Mission.Objective.skip();
	}

	private void display_unavailable()
	{
		NGUITools.SetActive(m_display_unavailable, true);
		// The level check wins over the connection check; if neither applies the label keeps its
		// earlier text.
		if (MissionSlot.UnlockLevel > MonoBehaviourSingleton<Player>.Instance.Level)
		{
			m_label_unavailable.text = string.Format("More Missions\nunlock at level {0}!", MissionSlot.UnlockLevel);
		}
		else if (!NetworkStateManager.isConnected)
		{
			m_label_unavailable.text = "Connect to the Internet for more Missions!";
		}
	}

	private void display_mission()
	{
		// Both icon widgets are created once and reused by later populates.
		if (m_widget_reward == null)
		{
			m_widget_reward = UIPrefabReferences.instantiate<WidgetRewardIcon>(m_anchor_widget_reward);
		}
		if (m_widget_objective_icon == null)
		{
			m_widget_objective_icon = UIPrefabReferences.instantiate<WidgetObjectiveIcon>(m_anchor_widget_icon);
		}
		ObjectiveBase objective = MissionSlot.Mission.Objective;
		NGUITools.SetActive(m_progress_sprite, objective.Progress > 0f);
		// Progress is compared exactly with 1: complete shows only at 1, in-progress below it.
		NGUITools.SetActive(m_display_complete, objective.Progress == 1f);
		NGUITools.SetActive(m_display_in_progress, objective.Progress < 1f);
		NGUITools.SetActive(m_display_new, !MissionSlot.Viewed && objective.Progress < 1f);
		// Skip shows only for a positive skip cost, and its state picks the offsets below;
		// activeInHierarchy reads false while the widget itself is inactive, giving the default
		// offsets.
		NGUITools.SetActive(m_display_skip, MissionSlot.Mission.Objective.SkipCost.ChangeAmount > 0);
		NGUITools.SetActive(m_display_icon, true);
		NGUITools.SetActive(m_display_reward, true);
		m_display_in_progress.transform.localPosition = new Vector3(m_display_skip.activeInHierarchy ? m_offset_progress_skippable : m_offset_progress_default, 0f, 0f);
		m_display_reward.transform.localPosition = new Vector3(m_display_skip.activeInHierarchy ? m_offset_reward_skippable : m_offset_reward_default, 0f, 0f);
		m_widget_complete.reset();
		m_widget_objective_icon.populate(objective);
		// Only an unviewed slot gets a clickable button; on_background_click turns it off.
		m_button.isEnabled = !MissionSlot.Viewed;
		UIHelper.set_text(m_label_descriptions, StringDefinitions.build_description(objective));
		m_label_skip_cost.text = MissionSlot.Mission.Objective.SkipCost.ChangeAmount.ToString();
		WidgetRewardIcon.Options options = new WidgetRewardIcon.Options
		{
			reward = MissionSlot.Mission.Reward,
			label = m_label_reward_value,
			verbose = false
		};
		m_widget_reward.popuplate(options);
		// A machine name appears only for machine-specific objectives when more than one machine
		// is unlocked.
		if (objective is IObjectiveSpecificMachine && MonoBehaviourSingleton<MachineManager>.Instance.NumMachinesUnlocked > 1)
		{
			NGUITools.SetActive(m_display_specific, true);
			MachineType machineType = ((IObjectiveSpecificMachine)objective).MachineType;
			m_label_machine.text = string.Format("{0} Machine", MonoBehaviourSingleton<MachineManager>.Instance.get_machine(machineType).DisplayName);
		}
		else
		{
			NGUITools.SetActive(m_display_anywhere, true);
		}
		// Stops every coroutine on this behaviour, including a running collect_coroutine, before
		// restarting the fill.
		StopAllCoroutines();
		StartCoroutine(progress_fill_coroutine());
	}

	private IEnumerator progress_fill_coroutine()
	{
		yield return new WaitForFixedUpdate();
		if (MissionSlot.Mission != null && m_progress_sprite.value < MissionSlot.Mission.Objective.Progress)
		{
			UIHelper.play_particles(m_progress_particles);
		}
		// Each fixed step adds deltaTime times m_fill_speed; at speed 0.5 and 0.02 s that is 0.01,
		// so 0.2 to 0.5 takes 30 steps. Acquisition objectives count up as floor(value times
		// RequiredAcquisition): 0.37 of 20 shows 7.
		do
		{
			yield return new WaitForFixedUpdate();
			// Stops filling if the mission was cleared mid-animation.
			if (MissionSlot.Mission == null)
			{
				yield break;
			}
			m_progress_sprite.value += Time.deltaTime * m_fill_speed;
			ObjectiveAcquisitionBase objective_acquisition = MissionSlot.Mission.Objective as ObjectiveAcquisitionBase;
			m_progress_label.text = StringDefinitions.build_progress(MissionSlot.Mission.Objective, (objective_acquisition != null) ? Mathf.FloorToInt(m_progress_sprite.value * (float)objective_acquisition.RequiredAcquisition) : 0);
		}
		while (!(m_progress_sprite.value >= MissionSlot.Mission.Objective.Progress));
		// Snaps to the exact progress, removing any overshoot from the last step.
		m_progress_sprite.value = MissionSlot.Mission.Objective.Progress;
		m_progress_label.text = StringDefinitions.build_progress(MissionSlot.Mission.Objective, 0);
		UIHelper.stop_particles(m_progress_particles);
	}

	private void dismiss()
	{
		// The callback waits for the slide duration returned by shift_horizontal.
		float delay = m_widget_shifting.shift_horizontal(WidgetShifting.Position.Center, WidgetShifting.Position.Right);
		GameHelper.wait_to_call(this, on_shift_horizontal_finished, delay);
	}

	public void on_background_click()
	{
		m_button.isEnabled = false;
		NGUITools.SetActive(m_display_new, false);
	}

	public void collect_reward(float delay = 0f)
	{
		// Only collects when a slot and mission exist and progress is at least 1.
		if (!(MissionSlot == null) && !(MissionSlot.Mission == null) && !(MissionSlot.Mission.Objective.Progress < 1f))
		{
			StartCoroutine(collect_coroutine(delay));
		}
	}

	private IEnumerator collect_coroutine(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		m_widget_complete.play(false);
		// Flyoffs wait until any running slide, such as the slide-in, has ended.
		do
		{
			yield return new WaitForFixedUpdate();
		}
		while (m_widget_shifting.IsShifting);
		delay = m_widget_reward.show_flyoffs();
		// Rewards are consumed as the flyoffs start, then the flyoff duration passes before
		// dismissing.
		MissionSlot.Mission.consume_rewards();
		yield return new WaitForSeconds(delay);
		dismiss();
	}

	private void hide_displays()
	{
		NGUITools.SetActive(m_display_unavailable, false);
		NGUITools.SetActive(m_display_complete, false);
		NGUITools.SetActive(m_display_in_progress, false);
		NGUITools.SetActive(m_display_new, false);
		NGUITools.SetActive(m_display_specific, false);
		NGUITools.SetActive(m_display_anywhere, false);
		NGUITools.SetActive(m_display_reward, false);
		NGUITools.SetActive(m_display_icon, false);
		NGUITools.SetActive(m_widget_complete, false);
	}

	private void on_shift_horizontal_finished()
	{
		hide_displays();
		// The widget deactivates itself before listeners receive it through the event.
		NGUITools.SetActive(base.gameObject, false);
		if (WidgetMission.on_widget_mission_dismiss_event != null)
		{
			WidgetMission.on_widget_mission_dismiss_event(this);
		}
	}

	[SerializeField]
	private WidgetShifting m_widget_shifting;

	[SerializeField]
	private WidgetComplete m_widget_complete;

	[SerializeField]
	private Transform m_anchor_widget_icon;

	[SerializeField]
	private Transform m_anchor_widget_reward;

	[SerializeField]
	private GameObject m_display_anywhere;

	[SerializeField]
	private GameObject m_display_complete;

	[SerializeField]
	private GameObject m_display_icon;

	[SerializeField]
	private GameObject m_display_in_progress;

	[SerializeField]
	private GameObject m_display_new;

	[SerializeField]
	private GameObject m_display_reward;

	[SerializeField]
	private GameObject m_display_skip;

	[SerializeField]
	private GameObject m_display_specific;

	[SerializeField]
	private GameObject m_display_unavailable;

	[SerializeField]
	private UIButton m_button;

	[SerializeField]
	private UILabel[] m_label_descriptions;

	[SerializeField]
	private UILabel m_label_reward_value;

	[SerializeField]
	private UILabel m_label_machine;

	[SerializeField]
	private UILabel m_label_unavailable;

	[SerializeField]
	private UILabel m_label_skip_cost;

	[SerializeField]
	private UILabel m_progress_label;

	[SerializeField]
	private UISlider m_progress_sprite;

	[SerializeField]
	private ParticleSystem[] m_progress_particles;

	/// <summary>
	/// Progress fraction added per second of fill.
	/// </summary>
	[SerializeField]
	private float m_fill_speed;

	/// <summary>
	/// These x offsets shift the progress and reward displays depending on whether skip is visible.
	/// </summary>
	[SerializeField]
	private float m_offset_progress_default;

	[SerializeField]
	private float m_offset_progress_skippable;

	[SerializeField]
	private float m_offset_reward_default;

	[SerializeField]
	private float m_offset_reward_skippable;

	/// <summary>
	/// Both are created on first use in display_mission.
	/// </summary>
	private WidgetObjectiveIcon m_widget_objective_icon;

	private WidgetRewardIcon m_widget_reward;
}
