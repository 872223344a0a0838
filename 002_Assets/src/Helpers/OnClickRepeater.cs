/*
 * While the object is pressed, sends a message to its own components after an initial delay and
 * then again at each click interval. Releasing it, or pressing it again, restarts the cycle.
 */
using UnityEngine;
using System.Collections;

public class OnClickRepeater : MonoBehaviour
{
	public const string ON_CLICK = "OnClick";
	public const string ON_PRESS = "OnPress";

	[SerializeField] private float m_delay;
	[SerializeField] private float m_click_rate;
	[SerializeField] private string m_message = ON_CLICK;

	public string Message
	{
		get{return m_message;}
		set{m_message = value;}
	}

	public float Delay
	{
		get{return m_delay;}
		set{m_delay = value;}
	}

	public float ClickRate
	{
		get{return m_click_rate;}
		set{m_click_rate = value;}
	}

	void OnPress(bool is_pressed)
	{
		// Stopping first means a release ends the repeat, and a new press never runs two loops at
		// once.
		StopAllCoroutines();

		if(is_pressed && gameObject.activeInHierarchy)
		{
			StartCoroutine(repeat_coroutine());
		}
	}
	
	IEnumerator repeat_coroutine()
	{
		yield return new WaitForSeconds(m_delay);

		while(true)
		{
			// OnPress is sent with true, so receivers see a repeated press-down. Any other message
			// is sent with no argument and needs no receiver.
			if(m_message == ON_PRESS)
			{
				SendMessage(ON_PRESS, true);
			}
			else
			{
				SendMessage(m_message, SendMessageOptions.DontRequireReceiver);
			}

			yield return new WaitForSeconds(m_click_rate);
		}
	}
}
