/*
 * Tracks an objective met when enough boosts are active at once. Both constructors subscribe to
 * the static boost activation and deactivation events only while Progress is below 1, so an
 * objective loaded already finished never listens. Each event recounts active boosts from the
 * BoostManager singleton, raises the progress event, and at full progress unsubscribes and fires
 * internal completion; skipping also unsubscribes.
 */
using System;

[Serializable]
public class ObjectiveBoostLimit : ObjectiveAcquisitionBase, ILootObjective
{
	public ObjectiveBoostLimit(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int required_acquisition) : base(ObjectiveType.BoostLimit, objective_generator_id, base_skip_cost, required_acquisition)
	{
		if (Progress < 1.0f)
		{
			Boost.on_boost_activated_event += on_boost_activated_listener;
			Boost.on_boost_deactivated_event += on_boost_deactivated_listener;
		}
	}

	// Load from save
	public ObjectiveBoostLimit(string save_key) : base(save_key)
	{
		if (Progress < 1.0f)
		{
			Boost.on_boost_activated_event += on_boost_activated_listener;
			Boost.on_boost_deactivated_event += on_boost_deactivated_listener;
		}
	}

	public bool is_target(LootBase loot_base)
	{
		return loot_base is LootCapsuleBoost;
	}

	public bool is_final_loot(LootBase loot_base)
	{
		if (!is_target(loot_base))
			return false;

		// True only when a boost capsule would supply the last missing unit, e.g. required 3 with
		// 2 currently counted.
		if (CurrentAcquisition != RequiredAcquisition - 1)
			return false;

		return true;
	}

	protected override void on_skip()
	{
		base.on_skip();
		Boost.on_boost_activated_event -= on_boost_activated_listener;
		Boost.on_boost_deactivated_event -= on_boost_deactivated_listener;
	}

	private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added)
	{
		update_progress();
	}

	private void on_boost_deactivated_listener(Boost boost)
	{
		update_progress();
	}

	private void update_progress()
	{
		// Assigned rather than incremented, so an expiring boost lowers progress: with 2 of 3
		// active, one deactivation sets the count back to 1.
		CurrentAcquisition = MonoBehaviourSingleton<BoostManager>.Instance.get_active_boosts().Count;

		if (on_objective_progress_change_event != null)
			on_objective_progress_change_event(this);

		if (Progress == 1.0f)
		{
			Boost.on_boost_activated_event -= on_boost_activated_listener;
			Boost.on_boost_deactivated_event -= on_boost_deactivated_listener;
			if (on_objective_completed_event_internal != null)
				on_objective_completed_event_internal(false);
		}
	}
}
