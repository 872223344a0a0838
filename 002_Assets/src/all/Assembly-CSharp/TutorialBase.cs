/*
 * Shared behaviour for tutorial overlays: showing one disables input on whichever of HUDBottom,
 * HUDTop and Toaster are active (and on the joystick when configured), pauses boosts and ducks the
 * music, and dismissing reverses those steps, passing this instance as the owner in each call.
 * Subclasses decide when to appear through static listeners, using is_ui_busy to wait for a quiet
 * UI, and hook on_dismiss_start or position_interaction for their own behaviour. The static show
 * and dismiss events let one tutorial chain the next, and the dismiss event fires just before the
 * object is destroyed.
 */
using System;
using UnityEngine;

public abstract class TutorialBase : UIBase
{
	[SerializeField]
	protected bool m_disable_joystick;

	[SerializeField]
	protected bool m_dismisses_on_hardware;

	[SerializeField]
	protected bool m_uses_faded_background;

	[SerializeField]
	protected GameObject m_interaction;

	[SerializeField]
	protected float m_interaction_delay;

	[SerializeField]
	protected UITweener[] m_show_tweens;

	public static event Action<TutorialBase> on_tutorial_show_event;

	public static event Action<TutorialBase> on_tutorial_dismiss_event;

	/// <summary>
	/// True while a level-up popup is pending or any popup or tutorial is active; active screens
	/// count only when include_screens is true, so callers that may run over a screen pass false.
	/// </summary>
	protected static bool is_ui_busy(bool include_screens = true)
	{
		if (PopupLevelUp.Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return true;
		}
		if (include_screens)
		{
			return MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active();
		}
		return false;
	}

	public bool UsesFadedBackground
	{
		get
		{
			return m_uses_faded_background;
		}
	}

	public virtual void cache()
	{
	}

	/// <summary>
	/// Back-button handling: a tutorial without m_dismisses_on_hardware returns false and stays
	/// open.
	/// </summary>
	public override bool navigate_backwards()
	{
		if (!m_dismisses_on_hardware)
		{
			return false;
		}
		return base.navigate_backwards();
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		if (m_interaction != null)
		{
			// With a positive delay the interaction object is hidden first and shown later by
			// set_interaction_active, with this component as the owner of the wait.
			if (m_interaction_delay > 0f)
			{
				NGUITools.SetActive(m_interaction, false);
				GameHelper.wait_to_call(this, delegate
				{
					set_interaction_active();
				}, m_interaction_delay);
			}
			else
			{
				set_interaction_active();
			}
		}
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<HUDBottom>())
		{
			UIManager.HUDBottom.disable_input(this);
		}
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<HUDTop>())
		{
			UIManager.HUDTop.disable_input(this);
		}
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<Toaster>())
		{
			UIManager.Toaster.disable_input(this);
		}
		UIHelper.play_tweens(m_show_tweens, true, true);
		if (m_disable_joystick)
		{
			Joystick.disable_input(this);
		}
		MonoBehaviourSingleton<BoostManager>.Instance.IsPaused = true;
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music();
	}

	/// <summary>
	/// Sealed so subclasses cannot skip raising the show event; listeners receive the tutorial once
	/// its show completes.
	/// </summary>
	protected sealed override void on_show_complete()
	{
		if (TutorialBase.on_tutorial_show_event != null)
		{
			TutorialBase.on_tutorial_show_event(this);
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		MonoBehaviourSingleton<BoostManager>.Instance.IsPaused = false;
		if (m_disable_joystick)
		{
			Joystick.enable_input(this);
		}
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<HUDBottom>())
		{
			UIManager.HUDBottom.enable_input(this);
		}
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<HUDTop>())
		{
			UIManager.HUDTop.enable_input(this);
		}
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<Toaster>())
		{
			UIManager.Toaster.enable_input(this);
		}
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music();
	}

	protected sealed override void on_dismiss_complete()
	{
		base.on_dismiss_complete();
		if (TutorialBase.on_tutorial_dismiss_event != null)
		{
			TutorialBase.on_tutorial_dismiss_event(this);
		}
		// Unity's Destroy takes effect at the end of the frame, so dismiss listeners can still
		// read the instance during the event.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected override void on_load_game_state_finished_listener(bool success)
	{
		base.on_load_game_state_finished_listener(success);
		// When loaded save data already marks this tutorial complete, the open tutorial closes
		// itself.
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial(this))
		{
			dismiss();
		}
	}

	protected virtual void position_interaction()
	{
	}

	/// <summary>
	/// Positioning runs only after the interaction object is active.
	/// </summary>
	protected virtual void set_interaction_active()
	{
		NGUITools.SetActive(m_interaction, true);
		position_interaction();
	}
}
