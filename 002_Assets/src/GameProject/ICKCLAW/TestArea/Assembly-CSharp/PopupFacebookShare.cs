/*
 * Share prompt for a fully upgraded claw or a completed machine. Callers assign PendingOptions,
 * and a non-default value asks PopupManager to show pending popups. show_if_pending opens the
 * popup only when no popup or tutorial is active, then clears the pending request. show(Options)
 * picks which display and text to use. Confirming runs the base confirm, then try_post_to_feed.
 * This file's post_to_feed override replaces the feed arguments from the stored options, clears
 * them and forwards to the base.
 */
using UnityEngine;

public class PopupFacebookShare : PopupConfirmation
{
	/// <summary>
	/// The default value, with both fields null, means nothing to share. Struct Equals compares the
	/// two references field by field.
	/// </summary>
	public struct Options
	{
		public ClawSaveData	claw_data;
		public Machine		machine_complete;
	}

	[SerializeField]
	private GameObject			m_display_claw_maxed = null;
	[SerializeField]
	private WidgetIcon2D		m_display_machine_complete = null;

	private Options				m_options = new Options();
	
	/// <summary>
	/// Static, so one request is held across instances until shown or replaced.
	/// </summary>
	private static Options		s_pending_options = new Options();
	public static Options		PendingOptions
	{
		set
		{
			s_pending_options = value;
			// Assigning the default only clears the request; it never triggers the manager.
			if(!s_pending_options.Equals(new Options()))
				MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
		}
	}

	//==================================================================================
	//==================================================================================
	public static bool show_if_pending()
	{
		// don't show if...
		if(PopupFacebookShare.s_pending_options.Equals(new Options()) ||
			 MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			 MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookShare>().show(
			new Options()
			{
				claw_data = s_pending_options.claw_data,
				machine_complete = s_pending_options.machine_complete
			});

		// Reset after showing so the same request is not shown twice.
		PopupFacebookShare.s_pending_options = new Options();
		return true;
	}

	//==================================================================================
	//==================================================================================
	public void show(Options options)
	{
		m_options = options;

		// Both displays are hidden first so state from an earlier show does not linger.
		NGUITools.SetActive(m_display_claw_maxed, false);
		NGUITools.SetActive(m_display_machine_complete, false);

		// A claw takes priority when both fields are set. The machine case keeps this title and
		// shows only the machine name in the message.
		string title = "Congratulations!";
		string message = string.Empty;

		// populate the claw display
		if(m_options.claw_data != null)
		{
			NGUITools.SetActive(m_display_claw_maxed, true);
			title = m_options.claw_data.DisplayName;
			message = "Fully Upgraded!";
		}
		// populate the machine display
		else if(m_options.machine_complete != null)
		{
			NGUITools.SetActive(m_display_machine_complete, true);
			m_display_machine_complete.change_sprite(m_options.machine_complete.IconName);
			// For a DisplayName of Arcade, the message reads "Arcade Completed!".
			message = string.Format("{0} Completed!", m_options.machine_complete.DisplayName);
		}

		// Uses the two-argument show, so no confirm callback is stored; the share happens through
		// on_confirm_click instead.
		show(title, message);
	}

	//==================================================================================
	//==================================================================================
	public override void on_confirm_click()
	{
		// The base runs first, dismissing if configured and running any callback, before the feed
		// post starts.
		base.on_confirm_click();
		try_post_to_feed();
	}

	//==================================================================================
	//==================================================================================
	protected override void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
	{
		// if we have a claw data object
		if(m_options.claw_data != null)
		{
			// Incoming arguments are overwritten when options are set; with neither field set,
			// they pass through unchanged.
			picture_name = "MaxClaw128x128.png";
			post_name = "Claw Upgraded";
			description = string.Format("I fully upgraded my {0} to Level {1}!", m_options.claw_data.DisplayName, m_options.claw_data.LevelLimit);
			type = FeedPostType.ClawMax;
		}
		// if we have a machine ref data
		else if(m_options.machine_complete != null)
		{
			// Embeds the MachineType enum name into the image file name.
			picture_name = string.Format("Complete{0}Machine128x128.png", m_options.machine_complete.MachineType.ToString());
			post_name = string.Format("{0} Completed", m_options.machine_complete.DisplayName);
			description = string.Format("I finally completed all of my {0} collections!", m_options.machine_complete.DisplayName);
			type = FeedPostType.MachineComplete;
		}

		// Options are cleared before forwarding, so a later post without new options passes its
		// own arguments through.
		m_options = new PopupFacebookShare.Options();
		base.post_to_feed(picture_name, post_name, description, type);
	}
}
