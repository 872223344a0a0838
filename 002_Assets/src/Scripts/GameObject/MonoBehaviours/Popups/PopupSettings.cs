/*
 * A settings popup whose click handlers flip music mute, sound-effect mute, notifications and
 * double-click grab, then call update_buttons so every toggle tween matches the stored values.
 * Other handlers open the feedback, privacy and terms links set in the inspector. update_buttons
 * also runs when the popup starts showing and after a login, so the toggles never show stale
 * state.
 */
using System;
using UnityEngine;

public class PopupSettings : PopupBase
{
	#region Inspector variables.

	[SerializeField] UILabel 		m_label_version_number = null;

	[SerializeField] UITweener 		m_tween_double_click = null;
    [SerializeField] UITweener 		m_tween_notifications = null;
	[SerializeField] UITweener 		m_tween_music = null;
	[SerializeField] UITweener 		m_tween_sfx = null;

	[SerializeField] string m_feedback_email = null;
	[SerializeField] string m_privacy_url = null;
	[SerializeField] string m_terms_of_service_url = null;

	#endregion

	#region Events.

	public static event Action on_feedback_click_event;

	#endregion

	#region Methods.

	public void on_music_click()
	{
		// Every toggle handler flips its flag first and then re-syncs all four tweens, not only
		// the one clicked.
		MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic = !MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic;
		update_buttons();
    }

    public void on_sfx_click()
    {
 		MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX = !MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX;
		update_buttons();
	}

    public void on_notifications_click()
    {
        Main.NotificationsOn = !Main.NotificationsOn;
        update_buttons();
    }

   	public void on_double_click_grab_click()
	{
		Main.DoubleClickGrab = !Main.DoubleClickGrab;
		update_buttons();
    }

    public void on_feedback_click()
    {
        MonoBehaviourSingleton<UIManager>.Instance.open_url(m_feedback_email);

		// The feedback event is raised after the link is opened, and only when something has
		// subscribed.
		if (on_feedback_click_event != null)
			on_feedback_click_event ();
    }

   	public void on_privacy_click()
    {
        MonoBehaviourSingleton<UIManager>.Instance.open_url(m_privacy_url);
    }

    public void on_terms_of_service_click()
    {
        MonoBehaviourSingleton<UIManager>.Instance.open_url(m_terms_of_service_url);
	}

	#endregion

	#region Base class overrides.

	protected override void on_show_start()
	{
		base.on_show_start();

		update_buttons();

		// The version label is rebuilt on every show.
		m_label_version_number.text = StringDefinitions.build_version_number();
	}

    protected override void on_login_listener()
    {
        // Refreshes the toggles after a login so they reflect the setting values at that point.
        base.on_login_listener();

        update_buttons();
    }

	#endregion

	#region Private methods.

	/// <summary>
	/// Music and SFX tweens play forward when muted, while notifications and double-click play
	/// forward when switched off, so forward marks a disabled feature for all four toggles.
	/// </summary>
	private void update_buttons()
	{
		if(MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic == true)
            m_tween_music.PlayForward();
        else
            m_tween_music.PlayReverse();

        if(MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX)
            m_tween_sfx.PlayForward();
        else
            m_tween_sfx.PlayReverse();
        
        if(Main.NotificationsOn == true)
            m_tween_notifications.PlayReverse();
        else
            m_tween_notifications.PlayForward();
        
        if(Main.DoubleClickGrab == true)
            m_tween_double_click.PlayReverse();
        else
            m_tween_double_click.PlayForward();
	}

	#endregion
}
