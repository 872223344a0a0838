/*
 * Shows the current mission's objective icon and an animated progress panel, reacting to mission,
 * objective, popup and screen events subscribed in Awake. A progress change that passes the
 * threshold calls show_progress, or defers it until a prize flyoff ends. show_progress slides the
 * panel to the center, progress_fill_coroutine raises the slider to the objective's progress, and
 * after m_progress_duration hide_progress slides it back left and deactivates it.
 * m_progress_centered, m_viewed_progress and m_progress_coroutine_active carry this state between
 * the steps, and each step calls StopAllCoroutines first, cancelling any fill still running.
 */
using UnityEngine;
using System.Collections;

public class ToastMission : ToastBase
{
	[SerializeField] private WidgetShifting m_widget_shifting_toast;
	[SerializeField] private WidgetShifting m_widget_shifting_progress;
	[SerializeField] private Transform m_anchor_widget_icon;
	[SerializeField] private GameObject m_display_progress;
	[SerializeField] private UITweener m_tween_badge;
	[SerializeField] private UITweener m_tween_progress;
	[SerializeField] private UISprite m_sprite_complete;
	[SerializeField] private UISlider m_sprite_progress;
	[SerializeField] private UILabel m_label_progress;
	[SerializeField] private float m_progress_duration;
	[SerializeField] private float m_fill_speed;
	[SerializeField] private IndexBasedFloat m_progress_delta;
	[SerializeField] private ParticleSystem[] m_particle_systems_progress;
	[SerializeField] private ParticleSystem[] m_particle_systems_slider;

	/// <summary>
	/// Created on the first refresh that has a mission, then reused for later missions.
	/// </summary>
	private WidgetObjectiveIcon m_widget_objective_icon;
	private MissionSlot m_mission_slot;
	private LootBase m_progress_loot;
	/// <summary>
	/// Progress last shown to the player; the baseline for the delta threshold in
	/// on_objective_progress_change_listener.
	/// </summary>
	private float m_viewed_progress;
	private bool m_progress_coroutine_active;
	/// <summary>
	/// True while the progress panel rests at center; lets show_progress skip the slide and makes
	/// any further progress change show at once.
	/// </summary>
	private bool m_progress_centered;

	public MissionSlot MissionSlot
	{
		get
		{
			return m_mission_slot;
		}
		set
		{
			m_mission_slot = value;
			refresh();
		}
	}
	
	public bool IsProgressAnimating { get { return m_progress_coroutine_active; } }
	
	public override void on_click()
	{		
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMissions>().show();
	}
	
	public override void dismiss()
	{
		m_pause_requests = 0;
		StopAllCoroutines();
		float delay = m_widget_shifting_toast.shift_horizontal(WidgetShifting.Position.Center,
													   		   WidgetShifting.Position.Left);
		GameHelper.wait_to_call(this, on_dismiss_tweens_finished, delay);
	}
	
	private void refresh()
	{
		// Without a mission, the whole toast is deactivated.
		if (MissionSlot == null || MissionSlot.Mission == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		else if (m_widget_objective_icon == null)
		{
			m_widget_objective_icon = UIPrefabReferences.instantiate<WidgetObjectiveIcon>(m_anchor_widget_icon);
		}
		m_widget_objective_icon.populate(MissionSlot.Mission.Objective);

		// An inactive toast resets the baseline, parks the progress panel left, slides in from the
		// left, then shows progress; an active one snaps to center without sliding.
		if (!gameObject.activeSelf)
		{
			m_viewed_progress = MissionSlot.Mission.Objective.Progress;
			m_widget_shifting_progress.shift_horizontal(WidgetShifting.Position.Left, WidgetShifting.Position.Left);
			StopAllCoroutines();
			float delay = m_widget_shifting_toast.shift_horizontal(WidgetShifting.Position.Left, WidgetShifting.Position.Center);
			GameHelper.wait_to_call(this, show_progress, delay);
		}
		else
		{
			m_widget_shifting_toast.shift_horizontal(WidgetShifting.Position.Center, WidgetShifting.Position.Center);
			m_widget_shifting_progress.shift_horizontal(WidgetShifting.Position.Left, WidgetShifting.Position.Left);
		}

		if (MissionSlot.Mission.Objective.Progress == 1f)
		{
			m_tween_badge.PlayForward();
			NGUITools.SetActive(m_sprite_complete, true);
		}
		else
		{
			m_tween_badge.enabled = false;
			NGUITools.SetActive(m_sprite_complete, false);
		}
		m_sprite_progress.value = MissionSlot.Mission.Objective.Progress;		
		set_text();
	}
	
	private void set_text()
	{
		// For acquisition objectives the count comes from the slider, not the objective, so the
		// text counts up during the fill: slider 0.5 with RequiredAcquisition 7 gives
		// FloorToInt(3.5) = 3.
		ObjectiveAcquisitionBase objective = MissionSlot.Mission.Objective as ObjectiveAcquisitionBase;
		string text = StringDefinitions.build_progress(MissionSlot.Mission.Objective,
												   	   objective != null ? Mathf.FloorToInt(m_sprite_progress.value * objective.RequiredAcquisition) : 0);
		// An "Incomplete" progress string is replaced by the objective's description.
		if (text == "Incomplete")
		{
			text = StringDefinitions.build_description(MissionSlot.Mission.Objective);
		}
		m_label_progress.text = text;
	}
	
	private void show_progress()
	{
		// Progress is not shown while the missions popup is open.
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupMissions>())
		{
			return;
		}
		
		if (MissionSlot.Mission.Objective.Progress == 1f)
		{
			m_tween_badge.PlayForward();
			NGUITools.SetActive(m_sprite_complete, true);
		}
		NGUITools.SetActive(m_display_progress, true);
		m_progress_loot = null;
		StopAllCoroutines();
		// Already centered means no slide, so the fill starts after a zero delay.
		float delay = m_progress_centered ? 0f : m_widget_shifting_progress.shift_horizontal(WidgetShifting.Position.Left, WidgetShifting.Position.Center);
		GameHelper.wait_to_call(this, on_progress_shift_center_complete, delay);
	}
	
	private void on_progress_shift_center_complete()
	{
		m_progress_centered = true;
		StopAllCoroutines();
		StartCoroutine(progress_fill_coroutine());
	}
	
	private IEnumerator progress_fill_coroutine()
	{
		m_progress_coroutine_active = true;
		UIHelper.play_particles(m_particle_systems_slider);
		// The slider rises by m_fill_speed per second: at 0.5, filling from 0.2 to 0.8 takes about
		// 1.2 s. The loop also ends if the mission goes null.
		while (MissionSlot.Mission != null && m_sprite_progress.value < MissionSlot.Mission.Objective.Progress)
	   	{
			m_sprite_progress.value += Time.deltaTime * m_fill_speed;	
			set_text();		
			yield return new WaitForFixedUpdate();			
		}
		
		if (MissionSlot.Mission != null)
		{
			set_text();
			m_sprite_progress.value = MissionSlot.Mission.Objective.Progress;
		}
		
		UIHelper.stop_particles(m_particle_systems_slider);
		m_progress_coroutine_active = false;
		// Popups held back during the fill are shown once it ends.
		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
		StopAllCoroutines();
		GameHelper.wait_to_call(this, () => hide_progress(), m_progress_duration);
	}
	
	/// <summary>
	/// With immediate, the slide runs from Left to Left, so the panel jumps left instead of sliding
	/// from center.
	/// </summary>
	private void hide_progress(bool immediate = false)
	{
		m_progress_centered = false;
		StopAllCoroutines();
		float delay = m_widget_shifting_progress.shift_horizontal(immediate ? WidgetShifting.Position.Left : WidgetShifting.Position.Center, 
															WidgetShifting.Position.Left);
		GameHelper.wait_to_call(this, on_progress_shift_left_complete, delay);
	}
	
	private void on_progress_shift_left_complete()
	{
		NGUITools.SetActive(m_display_progress, false);
	}
	
	private IEnumerator refresh_coroutine()
	{
		// The do-while always waits at least one fixed update, then keeps waiting until the
		// missions popup closes.
		do 
		{
			yield return new WaitForFixedUpdate();
		} 
		while (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupMissions>());
		refresh();
	}
	
	private void on_objective_progress_change_listener(ObjectiveBase objective)
	{
		if (MissionSlot == null || MissionSlot.Mission == null || MissionSlot.Mission.Objective != objective)
		{
			return;
		}
		
		m_tween_progress.ResetToBeginning();
		m_tween_progress.PlayForward();
		UIHelper.play_particles(m_particle_systems_progress);
		
		// Small gains add up: with viewed 0.30 and threshold 0.10, progress 0.35 shows nothing and
		// keeps the baseline, while a later 0.45 shows. Completion or a centered panel always
		// shows.
		if (objective.Progress - m_viewed_progress > m_progress_delta.get_value(MonoBehaviourSingleton<Player>.Instance.Level) ||
			objective.Progress == 1f ||
			m_progress_centered)
		{
			m_viewed_progress = objective.Progress;
			if (objective is ObjectiveAcquisitionLootBase)
			{
				m_progress_loot = ((ObjectiveAcquisitionLootBase)objective).LootEventData.loot;
				// For a prize, progress is shown only after that prize's flyoff finishes.
				if (m_progress_loot != null && m_progress_loot is LootPrize)
				{
					WidgetPrizeLine.on_flyoff_prize_finished_event += on_flyoff_prize_finished_listener;
					return;
				}
			}
			show_progress();
		}
	}
		
	private void on_flyoff_prize_finished_listener(WidgetPrizeLine widget)
	{
		if (widget.ActiveSlot.Prize == m_progress_loot)
		{
			show_progress();
		}
		// The listener removes itself after the first flyoff event it gets, whether or not the
		// prize matched.
		WidgetPrizeLine.on_flyoff_prize_finished_event -= on_flyoff_prize_finished_listener;
	}
	
	private void on_new_mission_started_listener(Mission mission)
	{
		// Running on the toaster keeps this wait from being cancelled by this component's
		// StopAllCoroutines calls.
		UIManager.Toaster.StartCoroutine(refresh_coroutine());
	}
	
	private void on_popup_show_listener(PopupBase popup)
	{
		if (!(popup is PopupMissions) || MissionSlot == null || MissionSlot.Mission == null)
		{
			return;
		}
		m_tween_badge.enabled = false;
		// A completed mission's toast is dismissed once the missions popup opens.
		if (MissionSlot.Mission.Objective.Progress == 1f)
		{
			dismiss();
		}
	}
	
	private void on_screen_show_listener(ScreenBase screen)
	{
		hide_progress(true);
	}

	override protected void Awake()
	{
		base.Awake();
		// Event subscriptions come before refresh; refresh hides the toast when no mission is set.
		Mission.on_new_mission_started_event += on_new_mission_started_listener;
		ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
		refresh();
	}
}
