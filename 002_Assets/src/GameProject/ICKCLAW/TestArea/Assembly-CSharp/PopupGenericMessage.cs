/*
 * Adds title and message text to the timed popup: show opens it, then fills the labels, skipping
 * the title when no label is assigned.
 */
using UnityEngine;

public class PopupGenericMessage : PopupTimed
{	
	[SerializeField]
	protected UILabel		m_title_label = null;
	[SerializeField]
	protected UILabel[]		m_message_label = null;

	//==================================================================================
	//==================================================================================
	public void show(string title, string message)
	{
		show();
		if(m_title_label != null) m_title_label.text = title;
		UIHelper.set_text(m_message_label, message);
	}
}
