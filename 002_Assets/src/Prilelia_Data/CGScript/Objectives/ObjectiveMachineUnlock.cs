/*
 * Tracks an objective that is met once a given machine is unlocked, reporting progress as the
 * share of experience earned between the previous machine's unlock level and this one's. A new
 * objective subscribes to level-up and resource-change events straight away, while one rebuilt
 * from a save subscribes only if it is not already complete. XP changes only refresh the displayed
 * progress; completion is checked on level-ups, which then unsubscribe both listeners and raise
 * the completion event. Skipping also unsubscribes both. The machine type is stored under its own
 * key beside the base objective's saved data.
 */
using System;

[Serializable]
public class ObjectiveMachineUnlock : ObjectiveBase
{
	public MachineType MachineType { get; private set; }

	public override float Progress
	{
		get
		{
			// A skipped objective, an already unlocked machine or an unlock level of 0 all count
			// as fully done.
			if (IsSkipping)
			{
				return 1f;
			}
			Machine machine = MonoBehaviourSingleton<MachineManager>.Instance.get_machine(MachineType);
			if (machine.Unlocked)
			{
				return 1f;
			}
			int unlockLevel = machine.UnlockLevel;
			if (unlockLevel == 0)
			{
				return 1f;
			}
			Machine previous_machine = MonoBehaviourSingleton<MachineManager>.Instance.get_previous_machine(MachineType);
			int previous_unlock_level = 0;
			if (previous_machine != null)
			{
				previous_unlock_level = previous_machine.UnlockLevel;
			}
			// XP span between the previous machine's unlock level and this one's, e.g. totals 100
			// and 300 give 200, so 200 XP yields (200 - 100) / 200 = 0.5; a machine with no
			// predecessor measures from level 0's total.
			int total_xp_requirement = MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(unlockLevel) - MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(previous_unlock_level);
			// A zero span divides by 1 instead, and the result is not clamped, so it can fall
			// outside 0 to 1.
			return (float)(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP) - MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(previous_unlock_level)) / ((total_xp_requirement > 0) ? total_xp_requirement : 1);
		}
	}

	public ObjectiveMachineUnlock(string objective_generator_id, PlayerResourceChangeData base_skip_cost, MachineType machine_type)
	: base(ObjectiveType.MachineUnlock, objective_generator_id, base_skip_cost)
	{
		MachineType = machine_type;
		Player.on_level_increased_event += on_level_increased_listener;
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
	}

	public ObjectiveMachineUnlock(string save_key)
	: base(save_key)
	{
		// Skipped when the restored objective is already complete, so finished objectives hold no
		// event handlers.
		if (Progress < 1f)
		{
			Player.on_level_increased_event += on_level_increased_listener;
			PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		}
	}

	public override void save(string save_key)
	{
		base.save(save_key);
		SaveSystem.set_enum(get_machine_type_save_key(save_key), MachineType);
	}

	protected override void load(string save_key)
	{
		base.load(save_key);
		MachineType = SaveSystem.get_enum(get_machine_type_save_key(save_key), MachineType.Invalid);
	}

	protected override void on_skip()
	{
		base.on_skip();
		Player.on_level_increased_event -= on_level_increased_listener;
		PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
	}

	private void on_resource_changed_listener(PlayerResourceType player_resource_type, int amount, int delta, PlayerResourceSource source)
	{
		// Only XP changes notify listeners, and they never complete the objective here; completion
		// waits for a level-up.
		if (player_resource_type == PlayerResourceType.XP && ObjectiveBase.on_objective_progress_change_event != null)
		{
			ObjectiveBase.on_objective_progress_change_event(this);
		}
	}

	private void on_level_increased_listener(int level)
	{
		// Any value of at least 1 counts as complete, since Progress is not clamped.
		if (!(Progress < 1f))
		{
			Player.on_level_increased_event -= on_level_increased_listener;
			PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
			if (on_objective_completed_event_internal != null)
			{
				on_objective_completed_event_internal(false);
			}
		}
	}

	private string get_machine_type_save_key(string save_key)
	{
		return save_key + "MachineType";
	}
}
