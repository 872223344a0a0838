/*
 * Tracks an objective to gain a set amount of one player resource, counting each positive change
 * reported by the resource event. The required amount comes from the change data's amount and the
 * resource type from its type; only the type is saved separately, beside the base acquisition
 * data. A restored objective subscribes only while unfinished, and completion or skipping
 * unsubscribes it.
 */
using System;

[Serializable]
public class ObjectiveResource : ObjectiveAcquisitionBase, ILootObjective
{
	public PlayerResourceType ResourceType { get; private set; }

	public ObjectiveResource(string objective_generator_id, PlayerResourceChangeData base_skip_cost, PlayerResourceChangeData change_data)
	: base(ObjectiveType.Resource, objective_generator_id, base_skip_cost, change_data.ChangeAmount)
	{
		ResourceType = change_data.ResourceType;
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
	}

	public ObjectiveResource(string save_key)
	: base(save_key)
	{
		if (Progress < 1f)
		{
			PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		}
	}

	public override void save(string save_key)
	{
		base.save(save_key);
		SaveSystem.set_enum(get_player_resource_type_save_key(save_key), ResourceType);
	}

	public bool is_target(LootBase loot_base)
	{
		// XP objectives accept any loot; other resources accept only resource capsules.
		return ResourceType == PlayerResourceType.XP || loot_base is LootCapsuleResource;
	}

	/// <summary>
	/// Adds matching bin rewards to the capsule's minimum rounded up, e.g. need 100, have 70, bins
	/// 20 and minimum 10.2 give 31 ≥ 30, so true.
	/// </summary>
	public bool is_final_loot(LootBase loot_base)
	{
		int amount = 0;
		foreach (RewardResourceBin binReward in loot_base.BinRewards)
		{
			if (binReward.ResourceType == ResourceType)
			{
				amount += binReward.Amount;
			}
		}
		if (loot_base is LootCapsuleResource lootCapsuleResource && lootCapsuleResource.RewardGenerator.Type == ResourceType)
		{
			amount += UnityEngine.Mathf.CeilToInt(lootCapsuleResource.RewardGenerator.MinAmount);
		}
		return amount >= RequiredAcquisition - CurrentAcquisition;
	}

	protected override void load(string save_key)
	{
		base.load(save_key);
		ResourceType = SaveSystem.get_enum(get_player_resource_type_save_key(save_key), PlayerResourceType.Invalid);
	}

	protected override void on_skip()
	{
		base.on_skip();
		PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
	}

	private void on_resource_changed_listener(PlayerResourceType type, int new_value, int delta, PlayerResourceSource source)
	{
		// Ignores other resource types, regeneration the player activated, and spending or zero
		// changes.
		if (ResourceType != type || source == PlayerResourceSource.PlayerActivatedRegen || delta <= 0)
		{
			return;
		}
		CurrentAcquisition += delta;
		if (ObjectiveBase.on_objective_progress_change_event != null)
		{
			ObjectiveBase.on_objective_progress_change_event(this);
		}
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
