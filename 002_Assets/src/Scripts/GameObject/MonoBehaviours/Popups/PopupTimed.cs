/*
 * Base popup that dismisses itself m_seconds_to_show seconds after showing starts, defaulting to
 * one second.
 */
using UnityEngine;

public abstract class PopupTimed : PopupBase
{
    [SerializeField] float m_seconds_to_show = 1.0F;

    protected override void on_show_start()
	{
		base.on_show_start();

		GameHelper.wait_to_call(this, dismiss, m_seconds_to_show);
	}
}
