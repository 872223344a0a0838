/*
 * Shows a toast with a text message and optional icon: show cancels running coroutines, sets the
 * wait time and text, and plays the show tweens, whose end starts the base waiting coroutine.
 */
using UnityEngine;

public class ToastMessage : ToastBase
{
	[SerializeField] private UISprite m_icon;
	[SerializeField] private UILabel m_message;

	public void show(string message, float wait_duration = -1f, string sprite_name = null)
	{
		StopAllCoroutines();
		// A non-positive wait_duration, including the default -1, falls back to m_wait_duration.
		m_remaining_wait = (wait_duration > 0f) ? wait_duration : m_wait_duration;
		m_message.text = message;

		if (m_icon != null && !string.IsNullOrEmpty(sprite_name))
		{
			m_icon.spriteName = sprite_name;
		}

		play_tweens();
	}

	override protected void on_show_tweens_finished()
	{
		StartCoroutine(waiting_coroutine());
	}
}
