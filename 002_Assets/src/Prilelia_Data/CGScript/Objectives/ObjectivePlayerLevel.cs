/*
 * Tracks the XP earned inside one player level. The required amount is the gap between the total
 * XP needed for level player_level-1 and for player_level. The starting value is the player's XP
 * minus the lower total. Example: totals of 100 and 250 with 130 XP give required 150 and current
 * 30. Afterwards each XP change adds its delta until progress equals 1.
 */
using System;

[Serializable]
public class ObjectivePlayerLevel : ObjectiveAcquisitionBase
{
	public ObjectivePlayerLevel(string objective_generator_id, PlayerResourceChangeData base_skip_cost, int player_level)
	: base(ObjectiveType.PlayerLevel, objective_generator_id, base_skip_cost, MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(player_level) - MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(player_level - 1))
	{
		CurrentAcquisition = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP) - MonoBehaviourSingleton<Player>.Instance.get_total_xp_requirement(player_level - 1);
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
	}

	public ObjectivePlayerLevel(string save_key)
	: base(save_key)
	{
		// A loaded objective resubscribes only if still incomplete.
		if (Progress < 1f)
		{
			PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		}
	}

	protected override void on_skip()
	{
		base.on_skip();
		PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
	}

	private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
	{
		if (type != PlayerResourceType.XP)
		{
			return;
		}
		// Deltas are added as they come, so negative XP changes lower progress.
		CurrentAcquisition += delta;
		if (ObjectiveBase.on_objective_progress_change_event != null)
		{
			ObjectiveBase.on_objective_progress_change_event(this);
		}
		// Completion unsubscribes first, then raises the internal callback with false.
		if (Progress == 1f)
		{
			PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
			if (on_objective_completed_event_internal != null)
			{
				on_objective_completed_event_internal(false);
			}
		}
	}

	private string get_player_resource_type_save_key(string save_key)
	{
		return save_key + "PlayerResourceType";
	}
}
