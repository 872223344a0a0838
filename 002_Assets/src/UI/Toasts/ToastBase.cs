/*
 * Base for toasts that tween in, wait a pausable time, then tween out and report through a static
 * event. play_tweens activates the object and plays the tweens forward; waiting_coroutine counts
 * down in half-second steps and calls on_wait after each step; dismiss clears pauses and plays the
 * tweens in reverse, and on_dismiss_tweens_finished deactivates the object and raises the event.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class ToastBase : MonoBehaviour
{
	[SerializeField] protected UITweener[] m_tweens;
	[SerializeField] protected float m_wait_duration;

	public static event Action<ToastBase> on_dismiss_tweens_finished_event;

	protected Transform m_transform;
	protected float m_remaining_wait;
	protected int m_pause_requests;
	
	public void pause()
	{
		// Pauses are counted, so each pause needs a matching unpause; unpause never goes below
		// zero.
		m_pause_requests = Mathf.Max(0, m_pause_requests + 1);
	}
	
	public void unpause()
	{
		m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
	}

	public virtual void dismiss()
	{
		m_pause_requests = 0;

		UITweener dismiss_tween = UIHelper.play_tweens(m_tweens, false, false);
		if(dismiss_tween != null)
		{
			// The callback is scheduled only when play_tweens returns a tween.
			GameHelper.wait_to_call(this, on_dismiss_tweens_finished, dismiss_tween.duration + dismiss_tween.delay);
		}
	}

	public virtual void on_click()
	{
		dismiss();
	}

	protected virtual void on_show_tweens_finished() {}

	protected virtual void on_dismiss_tweens_finished()
	{
		NGUITools.SetActive(gameObject, false);

		if(on_dismiss_tweens_finished_event != null)
		{
			on_dismiss_tweens_finished_event(this);
		}
	}

	protected void play_tweens()
	{
		NGUITools.SetActive(gameObject, true);

		UITweener show_tween = UIHelper.play_tweens(m_tweens);
		if(show_tween != null)
		{
			GameHelper.wait_to_call(this, on_show_tweens_finished, show_tween.duration + show_tween.delay);
		}
	}

	protected IEnumerator waiting_coroutine()
	{
		while(m_pause_requests > 0) { yield return new WaitForEndOfFrame(); }

		while(m_remaining_wait > 0.0f)
		{
			// Example: 1.2 seconds waits 0.5, 0.5 and then 0.2, and the last subtraction clamps to
			// 0. Time spent paused between steps is not counted. A remaining wait of 0 dismisses
			// as soon as pauses clear.
			yield return new WaitForSeconds(Math.Min(m_remaining_wait, 0.5f));

			while(m_pause_requests > 0) { yield return new WaitForEndOfFrame(); }

			m_remaining_wait = Mathf.Max(0.0f, m_remaining_wait - 0.5f);
			yield return StartCoroutine(on_wait());
		}

		dismiss();
	}

	protected virtual IEnumerator on_wait()
	{
		yield break;
	}

	protected virtual void Awake()
	{
		m_transform = transform;
	}
}
