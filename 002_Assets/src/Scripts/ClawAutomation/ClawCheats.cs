/*
 * Hooks cheat handlers onto claw logic events in Awake. When the claw state becomes Closing, it
 * can guarantee the next grip or skip the next forced failure check. On each grip, when AlwaysProc
 * is set, it calls try_proc(true) on the bonus matching each inventory attribute.
 */
using System.Collections.Generic;

using UnityEngine;

public class ClawCheats : MonoBehaviourSingleton<ClawCheats>
{
	public bool AlwaysProc { get; set; }
	public bool DisableForcedFailureChecks { get; set; }
	public bool Guarantee { get; set; }

	private void on_claw_state_change_listener(ClawState state)
	{
		if(state == ClawState.Closing)
		{
			// Guarantee claw to prize
			if(Guarantee)
			{
				ClawManager.Current.guarantee_next_grip(null);
			}

			// Disable forced failure checks
			if(DisableForcedFailureChecks)
			{
				ClawManager.Current.DisableNextForcedFailureCheck = true;
			}
		}
	}

	private void on_grip_listener(List<WorldObject> world_objects)
	{
		if(!AlwaysProc)
			return;

		foreach (ClawAttribute attribute in ClawInventory.Current.Attributes)
		{
			// Find returns the first bonus with the same type, or null, so attributes without a
			// matching bonus are skipped.
			ClawBonusBase bonus = BonusManager.Instance.ClawBonuses.Find(x => x.ClawBonusType == attribute.ClawBonusType);
			
			if (bonus != null)
			{
				bonus.try_proc(true);
			}
		}
	}

	private void Awake()
	{
		Instance = this;
		ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
		ClawLogic.on_grip_event += on_grip_listener;
	}
}
