using UnityEngine;

public class PopupMachineComplete : PopupTimed
{
	public static bool Pending { get; set; }

	//////////////
	// STATICS //
	//////////////
	public static bool show_if_pending()
	{
		// if no pending show, don't show
		if (Pending == false)
		{
			return false;
		}

		// don't show if another screen is active
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() == true)
		{
			return false;
		}

		// don't show if another popup is active
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() == true)
		{
			return false;
		}

		// don't show if tutorial is active
		if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() == true)
		{
			return false;
		}

		// show popup
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMachineComplete>().show();
		Pending = false;
		return true;
	}

	//////////////////////////
	// OVERRIDES / OVERLOADS //
	//////////////////////////
	protected override void on_show_start()
	{
		base.on_show_start();

		// disable until time runs out
		disable_input(this);

		// sound
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.JackpotWin);

		// particles	
		foreach (ParticleSystem system in m_particle_systems)
		{
			system.Play();
		}

		// tweens
		UIHelper.play_tweens(GetComponentsInChildren<UITweener>(true), true, true);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options()
		{ 
			machine_complete = MachineManager.CurrentMachine
		};
	}
}
