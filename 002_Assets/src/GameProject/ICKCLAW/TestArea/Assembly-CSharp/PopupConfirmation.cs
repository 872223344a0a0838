/*
 * Turns a message popup into a confirm/decline prompt. show stores an optional confirm callback
 * after displaying the text. Confirm dismisses the popup only when configured to, then runs the
 * callback. Decline and handled back navigation always dismiss without running it. In the editor,
 * static events report each choice with the title and the first message label's text.
 */
using UnityEngine;

public class PopupConfirmation : PopupGenericMessage
{
    #region editor
    public static event System.Action<string, string> editor_on_popup_confirmation_confirm_event = null;
    public static event System.Action<string, string> editor_on_popup_confirmation_decline_event = null;

    #endregion

    [SerializeField]
	private bool			m_dismiss_on_confirm = false;

	protected System.Action	m_on_confirm = null;

	//==================================================================================
	//==================================================================================
	public void show(string title, string message, System.Action on_confirm)
	{
		show(title, message);
		// Set after the text is shown because on_show_start clears the callback; if that hook runs
		// during show, setting it earlier would lose it.
		m_on_confirm = on_confirm;
		return;
	}

	//==================================================================================
	//==================================================================================
	public virtual void on_confirm_click()
	{
		// Dismissal comes before the callback. With the flag off, the popup stays open after
		// confirming.
		if(m_dismiss_on_confirm) dismiss();
		if(m_on_confirm != null) m_on_confirm();

        #region editor
        if (Application.isEditor && editor_on_popup_confirmation_confirm_event != null)
        {
            // Index 0 of the message labels must exist for the editor event to fire.
            editor_on_popup_confirmation_confirm_event(m_title_label.text, m_message_label[0].text);
        }
        #endregion

        return;
	}

	//==================================================================================
	//==================================================================================
	public virtual void on_decline_click()
	{
		dismiss();

        #region editor
        if (Application.isEditor && editor_on_popup_confirmation_decline_event != null)
        {
            editor_on_popup_confirmation_decline_event(m_title_label.text, m_message_label[0].text);
        }
        #endregion

        return;
	}
	
	//==================================================================================
	//==================================================================================
	public override bool navigate_backwards()
	{
		// Declines only when the base handled the back action; otherwise returns false so the
		// caller can deal with it.
		if(base.navigate_backwards()) {
			on_decline_click();
			return true;
		}
		return false;
	}

	//==================================================================================
	//==================================================================================
	protected override void on_show_start()
	{
		base.on_show_start();
		// Clears any earlier caller's callback, so a plain two-argument show never runs a stale
		// action.
		m_on_confirm = null;
		return;
	}
}
