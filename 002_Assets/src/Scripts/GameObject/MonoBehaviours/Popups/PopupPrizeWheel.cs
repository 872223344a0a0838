/*
 * Presents a loot item won from the prize wheel. register records the loot and, while the
 * acquisition runs, listens for a claw being added and for a prize line being completed, so the
 * popup knows what to show. When shown, a claw gets its visual at once with spin and dismiss
 * buttons. A prize plays rarity choreography before okay is enabled, and okay then flips to the
 * prize line, whose callbacks re-enable dismiss and spin. Dismissing resets particles,
 * choreographies and the captured state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class PopupPrizeWheel : PopupBase
{
	#region Inspector variables.

	[SerializeField] LootPrizeRarity m_rarity_for_particles;
	[SerializeField] UIButton m_button_dismiss = null;
	[SerializeField] UIButton m_button_okay = null;
	[SerializeField] UIButton m_button_spin = null;
	[SerializeField] UILabel m_message = null;
	[SerializeField] WidgetIcon2D m_icon_prize = null;
	[SerializeField] WidgetPrizeLine m_widget_prize_line;
	[SerializeField] UITweener m_tween_slam = null;
	[SerializeField] UITweener m_tween_flip = null;

	#endregion

	#region Private variables.

	WidgetClawDisplay m_widget_claw_display;

	Choreography[] m_rarity_choreography;
	UITweener[] m_tweens_claw;
	UITweener[] m_tweens_prize;

	LootBase  		           m_loot;
	ClawSaveData 	           m_acquired_claw;
	bool				       m_prize_line_completed;

	#endregion

	#region Properties.

	/// <summary>
	/// Set only by the spin button and cleared in register, so after dismissal it tells the caller
	/// whether the player asked for another spin.
	/// </summary>
	public bool SpinAgain
	{
		get; private set;
	}

	#endregion

	#region Methods.

	/// <summary>
	/// Must run before the popup is shown, since on_show_start relies on the stored loot and on any
	/// claw captured here.
	/// </summary>
	public void register(LootBase loot)
	{
		NGUITools.SetActive(gameObject,  false);

		SpinAgain = false;

		m_loot = loot;

		m_prize_line_completed = false;

		// The listeners are attached only for the duration of on_acquisition, so they capture only
		// events raised synchronously by this acquisition and none from later loot.
		ClawInventory.on_claw_added_event += on_claw_added_listener;
		PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;

		m_loot.on_acquisition(AcquisitionType.PrizeWheel);

		ClawInventory.on_claw_added_event -= on_claw_added_listener;
		PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
	}

	public void on_spin_click()
	{
		SpinAgain = true;

		dismiss();
	}

	public void on_okay_click()
	{
		m_button_okay.IsAvailable = false;

		WidgetPrizeLine.on_flyoff_prize_finished_event += on_flyoff_prize_finished_listener;

		m_tween_flip.ResetToBeginning();
		m_tween_flip.PlayForward();

		// show_prize_line fires halfway through the flip; for example, a 0.6 second flip swaps the
		// content at 0.3 seconds.
		GameHelper.wait_to_call(this, show_prize_line, m_tween_flip.duration * 0.5F);
	}

	public override bool navigate_backwards()
	{
		// Back navigation is refused while dismiss is unavailable, which covers the prize reveal
		// and the prize line animation.
		if(m_button_dismiss.IsAvailable == false)
			return false;

		return base.navigate_backwards();
	}

	#endregion

	#region Base class overrides.

	protected override void on_show_start()
	{
		base.on_show_start();

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.PrizeLineComplete);

		NGUITools.SetActive(m_tween_slam,  true);

		m_tween_slam.ResetToBeginning();
		m_tween_slam.PlayForward();

		// A claw capsule and a prize take different paths; any other loot type gets only the slam
		// tween and sound.
		if(m_loot is LootCapsuleClaw)
		{
			display_claw();
		}
		else if (m_loot is LootPrize)
		{
			display_prize(m_loot as LootPrize);
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Particles, choreographies and captured acquisition state are reset, so the next register
		// and show start from the same state as after Awake.
		foreach(ParticleSystem particle_system in m_particle_systems)
		{
			particle_system.gameObject.SetActive(false);
		}

		foreach(Choreography choreography in m_rarity_choreography)
		{
			choreography.reset_to_begining();
		}

		m_acquired_claw = null;
		m_prize_line_completed = false;

		m_widget_prize_line.reset();

		m_widget_claw_display.InputEnabled = false;
	}

	#endregion

	#region Private methods.

	private void display_claw()
	{
		NGUITools.SetActive(m_button_dismiss, 	 true);
		NGUITools.SetActive(m_button_okay, 	  	 false);
		NGUITools.SetActive(m_button_spin, 		 true);
		NGUITools.SetActive(m_icon_prize, 		 false);
        NGUITools.SetActive(m_widget_claw_display, true);
        NGUITools.SetActive(m_widget_prize_line, false);

		m_button_dismiss.IsAvailable = true;
		m_button_spin.IsAvailable    = true;

		m_widget_claw_display.InputEnabled = true;
		// Relies on register having captured a claw through on_claw_added_listener; without a
		// PrizeWheel claw event this is null.
		m_widget_claw_display.set_claw_visual(m_acquired_claw);
		m_message.text = m_acquired_claw.DisplayName;

		UIHelper.play_tweens(m_tweens_claw, true, true);

		play_particles();
	}
	
	private void display_prize(LootPrize prize)
	{
        NGUITools.SetActive(m_button_dismiss, 	 false);
        NGUITools.SetActive(m_button_okay, 	  	 true);
        NGUITools.SetActive(m_button_spin, 		 false);
        NGUITools.SetActive(m_icon_prize, 		 true);
        NGUITools.SetActive(m_widget_claw_display, false);
        NGUITools.SetActive(m_widget_prize_line, false);

		// Every button stays unavailable until the rarity coroutine enables okay, which also keeps
		// back navigation blocked.
		m_button_dismiss.IsAvailable = false;
		m_button_okay.IsAvailable    = false;
		m_button_spin.IsAvailable    = false;

        m_message.text = prize.DisplayName;
		m_icon_prize.change_sprite(prize);

		StartCoroutine(choreography_rarity_coroutine(prize));
    }

	private IEnumerator choreography_rarity_coroutine(LootPrize prize)
	{
		UIHelper.play_tweens(m_tweens_prize, true, true);

		if(prize.Rarity >= m_rarity_for_particles)
			play_particles();

		Choreography final_choreography = null;

		// Plays the first Rarity entries of the sorted choreography list; for example, a rarity
		// value of 3 plays indexes 0, 1 and 2, so the list needs at least that many entries.
		for(int i = 0;i < (int)prize.Rarity;i++)
		{
			m_rarity_choreography[i].play();

			if(i == (int)prize.Rarity)
				final_choreography = m_rarity_choreography[i];
		}

		while(final_choreography != null)
			yield return new WaitForFixedUpdate();

		MonoBehaviourSingleton<SoundManager>.Instance.play_prize_sound(m_loot.UniqueID);

		// Only from here can the player press okay and move on to the prize line.
		m_button_okay.IsAvailable = true;
	}

	private void show_prize_line()
	{
        NGUITools.SetActive(m_button_dismiss,   true);
        NGUITools.SetActive(m_button_okay,      false);
        NGUITools.SetActive(m_button_spin,      true);
        NGUITools.SetActive(m_tween_slam,       false);
        NGUITools.SetActive(m_widget_prize_line, true);

		LootEventData loot_event_data = new LootEventData(); 
		loot_event_data.loot 		  = m_loot;
		loot_event_data.acquisition_type = AcquisitionType.PrizeWheel;

		// m_prize_line_completed, set during register, tells the widget whether this prize
		// finished its line.
		m_widget_prize_line.populate<FlyoffPopupPrizeWheelPrize>(loot_event_data, m_prize_line_completed);
	}

	private void play_particles()
	{
		foreach(ParticleSystem particle_system in m_particle_systems)
		{
			particle_system.gameObject.SetActive(true);
			particle_system.Play();
		}
	}

	#endregion

	#region Callbacks.

	private void on_claw_added_listener(ClawSaveData data, AcquisitionType type)
	{
		// The claw event is static and shared, so only claws acquired through the prize wheel are
		// kept.
		if(type != AcquisitionType.PrizeWheel) return;

		m_acquired_claw = data;
	}

	private void on_flyoff_prize_finished_listener(WidgetPrizeLine widget)
	{
		// These events are static and raised by every prize line widget, so only this popup's
		// widget is handled.
		if(widget != m_widget_prize_line)
			return;

		// One-shot subscription, matching the single subscribe in on_okay_click.
		WidgetPrizeLine.on_flyoff_prize_finished_event -= on_flyoff_prize_finished_listener;

		if(m_prize_line_completed)
		{
			WidgetPrizeLine.on_prize_line_choreography_finished_event += on_prize_line_choreography_finished_listener;

			m_widget_prize_line.play_complete_choreography();
		}
		else
		{
			// Without a completed line there is no further choreography, so the player can leave
			// or spin again straight away.
			m_button_dismiss.IsAvailable = true;
			m_button_spin.IsAvailable    = true;
		}
	}

	private void on_prize_line_choreography_finished_listener(WidgetPrizeLine widget)
	{
		if(widget != m_widget_prize_line)
			return;

		// Buttons return only after the completion choreography ends; the listener then detaches
		// so a later completion does not reach it.
		m_button_dismiss.IsAvailable = true;
		m_button_spin.IsAvailable    = true;

		WidgetPrizeLine.on_prize_line_choreography_finished_event -= on_prize_line_choreography_finished_listener;
	}

	private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
	{
		LootPrize prize_loot = m_loot as LootPrize;
		// True only when the loot is a prize with the same line type and machine type as the
		// completed line.
		m_prize_line_completed = prize_loot != null && prize_loot.PrizeLineType == prize_line.PrizeLineType && prize_loot.MachineType == prize_line.MachineType;
	}

	#endregion

	#region MonoBehaviour functions.

	protected override void Awake()
	{
		base.Awake();

		// Choreographies come from the slam tween's object in sorted order, which the rarity
		// coroutine indexes by rarity.
		m_rarity_choreography = SortingHelper.get_sorted_component_list<Choreography>(m_tween_slam.gameObject);

		foreach(Choreography choreography in m_rarity_choreography)
		{
			choreography.reset_to_begining();
		}

		foreach(ParticleSystem particle_system in m_particle_systems)
		{
			particle_system.gameObject.SetActive(false);
		}

		// The claw display is found among the children rather than assigned in the inspector; its
		// tweens and the prize icon's tweens are cached for display_claw and the rarity coroutine.
		m_widget_claw_display = GetComponentInChildren<WidgetClawDisplay>();
		m_tweens_claw         = m_widget_claw_display.GetComponents<UITweener>();
		m_tweens_prize        = m_icon_prize.GetComponents<UITweener>();
	}

	#endregion
}
