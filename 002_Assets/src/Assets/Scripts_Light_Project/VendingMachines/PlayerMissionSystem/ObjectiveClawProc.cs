/*
 * Counts claw bonus procs toward a required total. Each static proc event adds one, reports
 * progress, and at full progress unsubscribes and fires internal completion. The new-objective
 * constructor subscribes unconditionally, while the save constructor subscribes only when
 * unfinished.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveClawProc : ObjectiveAcquisitionBase
{
	public ObjectiveClawProc(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int num_claws) : base(ObjectiveType.ClawProc, objective_generator_id, base_skip_cost, num_claws)
	{
		ClawBonusBase.on_claw_proc_event += on_claw_proc_listener;
	}

	// Load from save
	public ObjectiveClawProc(string save_key) : base(save_key)
	{
		if (Progress < 1.0f)
		{
			ClawBonusBase.on_claw_proc_event += on_claw_proc_listener;
		}
	}

	protected override void on_skip()
	{
		base.on_skip();
		ClawBonusBase.on_claw_proc_event -= on_claw_proc_listener;
	}

	private void on_claw_proc_listener(ClawBonusBase claw_bonus)
	{
		CurrentAcquisition++;

		if (on_objective_progress_change_event != null)
			on_objective_progress_change_event(this);

		if (Progress == 1.0f)
		{
			// Unsubscribing here stops later procs from pushing the count past the target.
			ClawBonusBase.on_claw_proc_event -= on_claw_proc_listener;
			if (on_objective_completed_event_internal != null)
				on_objective_completed_event_internal(false);
		}
	}
}
