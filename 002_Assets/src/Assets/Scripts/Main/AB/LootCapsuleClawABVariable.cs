/*
 * Supplies the save data for the player's first claw from a serialized template, rewriting its
 * first attribute from A/B variables. Once ClawManager's first-claw flag is set, every later read
 * defers to the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootCapsuleClawABVariable : LootCapsuleClaw
{
	[SerializeField]
	private ClawSaveData m_data;

	/// <summary>
	/// Maps the ability name read from the A/B variable to a bonus type; an unlisted name leaves
	/// the template's attribute unchanged.
	/// </summary>
	private static readonly Dictionary<string, ClawBonusType> ATTRIBUTE_LOOKUP_TABLE = new Dictionary<string, ClawBonusType>
	{
		{
			"Tornado",
			ClawBonusType.PowerTornado
		},
		{
			"RareReward",
			ClawBonusType.PowerSpawnUncommonLoot
		},
		{
			"Magnet",
			ClawBonusType.BoostMagnetClaw
		},
		{
			"LuckyLoot",
			ClawBonusType.PlayerResourceRandom
		},
		{
			"MultiCollect",
			ClawBonusType.PowerAcquisitionRandom
		},
		{
			"CapsuleHunter",
			ClawBonusType.BoostResourceMultiplier
		},
		{
			"Hyperdrive",
			ClawBonusType.BoostFastRope
		},
		{
			"Lightning",
			ClawBonusType.PowerLightning
		},
		{
			"Wildcard",
			ClawBonusType.Random
		},
		{
			"Explosion",
			ClawBonusType.PowerExplosion
		}
	};

	protected override ClawSaveData ClawSaveData
	{
		get
		{
			if (!MonoBehaviourSingleton<ClawManager>.Instance.HasGottenFirstClaw)
			{
				if (m_data != null)
				{
					ClawBonusType bonus_type = ClawBonusType.Invalid;
					if (ATTRIBUTE_LOOKUP_TABLE.TryGetValue(ABVariables.STARTING_CLAW_ABILITY_NAME.Value, out bonus_type) && m_data.Attributes.Count > 0)
					{
						m_data.Attributes[0].ClawBonusType = bonus_type;
						// The limit is max level times points per level, so level 3 with 10 points
						// per level gives 30.
						m_data.Attributes[0].PointLimit = ABVariables.STARTING_CLAW_MAX_LEVEL.Value * MonoBehaviourSingleton<ClawHelper>.Instance.AttributePointsPerLevel;
					}
				}
				// The flag is set even when m_data is null, so the template branch is taken only
				// while the flag is still false.
				MonoBehaviourSingleton<ClawManager>.Instance.HasGottenFirstClaw = true;
				return m_data;
			}
			return base.ClawSaveData;
		}
	}
}
