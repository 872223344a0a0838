/*
 * Counts prize-wheel spins, with free and paid spins each adding one, until the count given to the
 * constructor is reached. The new-objective constructor subscribes to the static spin event, and
 * the loading constructor subscribes only while progress is below 1. Completion or skipping
 * removes the subscription.
 */
using System;

[Serializable]
public class ObjectivePrizeWheelSpin : ObjectiveAcquisitionBase
{
	public ObjectivePrizeWheelSpin(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int spins)
	: base(ObjectiveType.PrizeWheelSpins, objective_generator_id, base_skip_cost, spins)
	{
		ScreenPrizeWheel.on_prize_wheel_spin_event += on_prize_wheel_spin_listener;
		RequiredAcquisition = spins;
	}

	public ObjectivePrizeWheelSpin(string save_key)
	: base(save_key)
	{
		if (Progress < 1f)
		{
			ScreenPrizeWheel.on_prize_wheel_spin_event += on_prize_wheel_spin_listener;
		}
	}

	protected override void on_skip()
	{
		base.on_skip();
		ScreenPrizeWheel.on_prize_wheel_spin_event -= on_prize_wheel_spin_listener;
	}

	private void on_prize_wheel_spin_listener(LootBase loot, bool free_spin)
	{
		// The loot and free_spin arguments are ignored, so every spin event counts.
		CurrentAcquisition++;
		if (ObjectiveBase.on_objective_progress_change_event != null)
		{
			ObjectiveBase.on_objective_progress_change_event(this);
		}
		if (Progress == 1f)
		{
			ScreenPrizeWheel.on_prize_wheel_spin_event -= on_prize_wheel_spin_listener;
			if (on_objective_completed_event_internal != null)
			{
				on_objective_completed_event_internal(false);
			}
		}
	}

	/// <summary>
	/// Builds the key as save_key followed by "PlayerResourceType".
	/// </summary>
	private string get_player_resource_type_save_key(string save_key)
	{
		return save_key + "PlayerResourceType";
	}
}
