/*
 * Rebuilds saved objectives and rewards from a save key. The static constructor fills two tables
 * that map each objective or reward type to a constructor taking that key. load_objective and
 * load_reward read the stored type through the save-key helpers on ObjectiveBase and RewardBase,
 * look the type up in the matching table, and pass the same key on to the constructor found. A
 * type with no table entry yields null.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public static class LoadHelper {
	private static readonly Dictionary<ObjectiveType, Func<string, ObjectiveBase>> OBJECTIVE_LOADERS;
	private static readonly Dictionary<RewardType, Func<string, RewardBase>> REWARD_LOADERS;

	static LoadHelper() {
		// Each loader is given the same save key that was passed to load_objective, so each
		// objective class reads its own stored data from that key.
		OBJECTIVE_LOADERS = new Dictionary<ObjectiveType, Func<string, ObjectiveBase>> {
			{ ObjectiveType.Loot, (string s) => new ObjectiveLoot(s) },

			{ ObjectiveType.AnyLoot, (string s) => new ObjectiveAnyLoot(s) },
			{ ObjectiveType.AnyPrize, (string s) => new ObjectiveAnyPrize(s) },
			{ ObjectiveType.AnyLootFromPrizeLine, (string s) => new ObjectiveAnyLootFromPrizeLine(s) },
			{ ObjectiveType.AnyLootWithAnyBoost, (string s) => new ObjectiveAnyLootWithAnyBoost(s) },
			{ ObjectiveType.AnyCapsule, (string s) => new ObjectiveAnyCapsule(s) },
			{ ObjectiveType.AnyCapsuleResource, (string s) => new ObjectiveAnyCapsuleResource(s) },
			{ ObjectiveType.AnyCapsuleBoost, (string s) => new ObjectiveAnyCapsuleBoost(s) },
			{ ObjectiveType.Resource, (string s) => new ObjectiveResource(s) },
			{ ObjectiveType.BoostLimit, (string s) => new ObjectiveBoostLimit(s) },
			{ ObjectiveType.PlayerLevel, (string s) => new ObjectivePlayerLevel(s) },
			{ ObjectiveType.MachineUnlock, (string s) => new ObjectiveMachineUnlock(s) },
			{ ObjectiveType.MachineComplete, (string s) => new ObjectiveMachineComplete(s) },
			{ ObjectiveType.PrizeLineBonusLevel, (string s) => new ObjectivePrizeLineBonusLevel(s) },
			{ ObjectiveType.AnyPrizeLineBonusLevel, (string s) => new ObjectivePrizeLineBonusLevel(s) },
			{ ObjectiveType.PrizeWheelSpins, (string s) => new ObjectivePrizeWheelSpin(s) },
			{ ObjectiveType.SellAnyPrize, (string s) => new ObjectiveSellAnyPrize(s) },
			{ ObjectiveType.LootTag, (string s) => new ObjectiveLootTag(s) },

			{ ObjectiveType.AnyClaw, (string s) => new ObjectiveAnyClaw(s) },
			{ ObjectiveType.ClawProc, (string s) => new ObjectiveClawProc(s) }
		};

		REWARD_LOADERS = new Dictionary<RewardType, Func<string, RewardBase>> {
			{ RewardType.Resource, (string s) => new RewardResource(s) },
			{ RewardType.Loot, (string s) => new RewardLoot(s) },
			{ RewardType.AnyPrize, (string s) => new RewardAnyPrize(s) }
		};
	}

	public static ObjectiveBase load_objective(string save_key) {
		// Loot is the default argument given to SaveSystem.get_enum here.
		ObjectiveType type = SaveSystem.get_enum(ObjectiveBase.get_objective_type_save_key(save_key), ObjectiveType.Loot);

		Func<string, ObjectiveBase> loader = null;

		// A type with no entry in the table falls through to null, so callers must handle a null
		// objective.
		if (OBJECTIVE_LOADERS.TryGetValue(type, out loader)) {
			return loader(save_key);
		}

		return null;
	}

	public static RewardBase load_reward(string save_key) {
		// Resource is the default argument given to SaveSystem.get_enum for rewards.
		RewardType type = SaveSystem.get_enum(RewardBase.get_reward_type_save_key(save_key), RewardType.Resource);

		Func<string, RewardBase> loader = null;

		if (REWARD_LOADERS.TryGetValue(type, out loader)) {
			return loader(save_key);
		}

		return null;
	}
}
