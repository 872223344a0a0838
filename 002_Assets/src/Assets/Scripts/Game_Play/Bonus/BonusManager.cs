/*
 * Central singleton for bonuses. Awake collects every PrizeLineBonusBase and ClawBonusBase
 * component on this object and its children, and it sorts the friend-bonus tiers. on_setup then
 * hooks the loot, grip and machine-change events and gives each tier its cumulative threshold.
 * Callers such as Boost read modifiers that sum the configured prize-line values of one bonus
 * type. The grip listener drives claw bonus procs, and the loot listener rolls the rare-prize
 * spawn chance. BonusRangeValue and FacebookFriendBonus are the serialized value types this
 * manager aggregates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BonusManager : MonoBehaviourSingleton<BonusManager>
{
	[SerializeField] private FacebookFriendBonus[] m_facebook_friend_bonuses = null;

	public List<PrizeLineBonusBase> PrizeLineBonuses { get; private set; }
	public List<ClawBonusBase>      ClawBonuses      { get; private set; }

	private List<PrizeLineBonusBase> m_current_prize_line_bonuses;

	private static readonly Dictionary<BoostType, PrizeLineBonusType> BoostToBonusTable = new Dictionary<BoostType, PrizeLineBonusType>
	{
		{ BoostType.ResourceMultiplier, PrizeLineBonusType.BoostDurationResourceMultiplier },
		{ BoostType.MagnetClaw,         PrizeLineBonusType.BoostDurationMagnetClaw         },
		{ BoostType.FastRope,           PrizeLineBonusType.BoostDurationFastRope           }
	};

	/// <summary>
	/// Uses the highest app-user friend count held by SocialManager, so the result follows that
	/// count as it changes.
	/// </summary>
	public int FacebookFriendBonusCurrencyLimited { get { return get_facebook_friend_currency_limited_bonus(MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount); } }
	public FacebookFriendBonus[] FacebookFriendBonuses { get { return m_facebook_friend_bonuses; } }
	
	/// <summary>
	/// Tiers are numbered by array position, so the FriendsPerTier sort in Awake decides which
	/// entry becomes tier 0 when Awake runs first. Each tier's FriendsRequired and
	/// CurrencyLimitedBonusCumulative are running totals of all earlier tiers. With FriendsPerTier
	/// values of 5, 10 and 20, the thresholds become 0, 5 and 15.
	/// </summary>
	public void on_setup()
	{
		LootBase.on_loot_acquired_event          += on_loot_acquired_listener;
		ClawLogic.on_grip_event                  += on_grip_listener;
		MachineManager.on_machine_changed_event  += on_machine_changed_listener;

		int friend_count_cumulative = 0;
		int currency_limited_bonus_cumulative = 0;

		for (int i = 0; i < m_facebook_friend_bonuses.Length; i++)
		{
			m_facebook_friend_bonuses[i].on_setup((FacebookFriendBonusTier)i, friend_count_cumulative, currency_limited_bonus_cumulative);

			friend_count_cumulative += m_facebook_friend_bonuses[i].FriendsPerTier;
			currency_limited_bonus_cumulative += m_facebook_friend_bonuses[i].CurrencyLimitedBonusPerTier;
		}
	}

	#region Properties
	/// <summary>
	/// Adds the Min and Max of every range bonus of this type across all machines and skips entries
	/// of other subclasses; no match yields 0..0. It starts from a fresh instance because operator
	/// + writes into its left operand.
	/// </summary>
	public BonusRangeValue get_range_bonus(PrizeLineBonusType type)
	{
		BonusRangeValue ret_val = new BonusRangeValue();

		foreach (PrizeLineBonusBase bonus in PrizeLineBonuses)
		{
			if (bonus.BonusType == type)
			{
				PrizeLineBonusRangeValue range_value = bonus as PrizeLineBonusRangeValue;

				if (range_value != null)
				{
					ret_val += range_value.Value;
				}
			}
		}

		return ret_val;
	}

	/// <summary>
	/// Sums Value over all matching float bonuses in PrizeLineBonuses, whatever their machine, so
	/// no match gives 0.
	/// </summary>
	public float get_prize_line_bonus_float_value(PrizeLineBonusType type)
	{
		float ret_val = 0f;

		foreach (PrizeLineBonusBase bonus in PrizeLineBonuses)
		{
			if (bonus.BonusType == type)
			{
				PrizeLineBonusFloatValue value_bonus = bonus as PrizeLineBonusFloatValue;

				if (value_bonus != null)
				{
					ret_val += value_bonus.Value;
				}
			}
		}

		return ret_val;
	}

	public FacebookFriendBonus get_facebook_friend_bonus(FacebookFriendBonusTier tier)
	{
		return Array.Find(m_facebook_friend_bonuses, x => x.Tier == tier);
	}

	/// <summary>
	/// Scans from the last tier down and returns the first whose threshold the count reaches, which
	/// is the highest reached tier; thresholds are running totals, so they ascend. A count below
	/// the first threshold returns null.
	/// </summary>
	public FacebookFriendBonus get_facebook_friend_bonus(int friend_count)
	{
		for (int i = m_facebook_friend_bonuses.Length - 1; i >= 0; i--)
		{
			if (friend_count >= m_facebook_friend_bonuses[i].FriendsRequired)
			{
				return m_facebook_friend_bonuses[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Take thresholds 0 and 5, a second tier with FriendsPerTier 10, and 15 friends. The second
	/// tier is chosen, FriendsUntilComplete is max(0, 10 - (15 - 5)) = 0 and Progress is 1, so the
	/// tier's own bonus is added to the earlier tiers' total. At 7 friends Progress is 0.2 and only
	/// the cumulative part counts. Progress reads SocialManager's count, not the argument.
	/// </summary>
	public int get_facebook_friend_currency_limited_bonus(int friend_count)
	{
		FacebookFriendBonus bonus = get_facebook_friend_bonus(friend_count);

		if (bonus != null)
		{
			return bonus.CurrencyLimitedBonusCumulative + (bonus.Progress >= 1f ? bonus.CurrencyLimitedBonusPerTier : 0); // grant the bonus of the completed tier
		}

		return 0;
	}

	/// <summary>
	/// For boost types in the table, returns the summed prize-line bonus, which is 0 when none is
	/// configured; Boost applies it as 1 + this value.
	/// </summary>
	public float get_boost_duration_modifier(BoostType boost_type)
	{
		float ret_val = 1f;

		PrizeLineBonusType bonus_type = PrizeLineBonusType.Invalid;

		if (BoostToBonusTable.TryGetValue(boost_type, out bonus_type))
		{
			return get_prize_line_bonus_float_value(bonus_type);
		}

		return ret_val;
	}

	/// <summary>
	/// Multiplier of 1 plus the summed acquisition bonus for the resource type, so a 0.2 bonus
	/// gives 1.2; other types get exactly 1.
	/// </summary>
	public float get_resource_bin_modifier(PlayerResourceType type)
	{
		float ret_val = 1f;

		if (type == PlayerResourceType.CurrencyLimited)
		{
			ret_val += get_prize_line_bonus_float_value(PrizeLineBonusType.AcquisitionResourceLimited);
		}
		else if (type == PlayerResourceType.CurrencyPrimary)
		{
			ret_val += get_prize_line_bonus_float_value(PrizeLineBonusType.AcquisitionResourcePrimary);
		}
		else if (type == PlayerResourceType.XP)
		{
			ret_val += get_prize_line_bonus_float_value(PrizeLineBonusType.AcquisitionRewardXp);
		}

		return ret_val;
	}
	#endregion

	#region ProcEventListeners
	/// <summary>
	/// Calls activate_bonus_effect directly with the given level and skips try_proc, so there is no
	/// chance roll, sound or on_claw_proc_event. A null pick returns with no effect.
	/// </summary>
	public void activate_random_claw_bonus(int level)
	{
		ClawBonusBase selected_bonus = UtilityHelper.get_random_object(ClawBonuses);

		if (selected_bonus == null)
		{
			return;
		}

		selected_bonus.activate_bonus_effect(level);
	}

	/// <summary>
	/// Refills the cached list with only the prize-line bonuses assigned to the given machine; the
	/// list is created on first use and cleared on every call.
	/// </summary>
	private void populate_current_prize_line_bonuses(MachineType type)
	{
		if (m_current_prize_line_bonuses == null)
		{
			m_current_prize_line_bonuses = new List<PrizeLineBonusBase>();
		}

		m_current_prize_line_bonuses.Clear();

		foreach (PrizeLineBonusBase prize_line_bonus in PrizeLineBonuses)
		{
			if (prize_line_bonus.MachineType == type)
			{
				m_current_prize_line_bonuses.Add(prize_line_bonus);
			}
		}
	}
	#endregion

	#region BonusEventListeners
	private void on_machine_changed_listener(MachineType previous, MachineType current)
	{
		populate_current_prize_line_bonuses(current);
	}

	/// <summary>
	/// Loot from the prize wheel or from mission rewards never triggers the rare-spawn roll; all
	/// other loot rolls against the summed SpawnRandomRarePrize value.
	/// </summary>
	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		if (loot_event_data.acquisition_type == AcquisitionType.PrizeWheel ||
			loot_event_data.acquisition_type == AcquisitionType.MissionReward)
		{
			return;
		}

		if (GameHelper.chance_check(get_prize_line_bonus_float_value(PrizeLineBonusType.SpawnRandomRarePrize)))
		{
			PrizelineBonusRareSpawn.activate_bonus_effect();
		}
	}

	/// <summary>
	/// If the current claw has attributes whose bonus type Statistics shows as never activated,
	/// exactly one of them, picked at random, is forced to proc. Otherwise each claw bonus rolls
	/// its own chance through try_proc.
	/// </summary>
	private void on_grip_listener(List <WorldObject> world_objects)
	{
		List<ClawAttribute> claw_attribute = ClawInventory.Current.Attributes.FindAll(x => Statistics.get_num_activated(x.ClawBonusType) == 0);

		if (claw_attribute.Count != 0)
		{
			ClawAttribute random_attribute = GameHelper.get_random_entry(claw_attribute);

			ClawBonusBase claw_bonus = ClawBonuses.FirstOrDefault(x => x.ClawBonusType == random_attribute.ClawBonusType);

			claw_bonus.try_proc(true);
		}

		else ClawBonuses.ForEach(x => { x.try_proc(); });
	}
#endregion

	private void Awake()
	{
		MonoBehaviourSingleton<BonusManager>.Instance = this;

		// Only bonuses on this object or its children are known here; every getter iterates these
		// lists, so they must be filled before any query.
		PrizeLineBonuses = new List<PrizeLineBonusBase>(GetComponentsInChildren<PrizeLineBonusBase>());
		ClawBonuses      = new List<ClawBonusBase>     (GetComponentsInChildren<ClawBonusBase>     ());

		// Sorts the tiers ascending by FriendsPerTier before on_setup numbers them.
		Array.Sort(m_facebook_friend_bonuses, (x, y) => x.FriendsPerTier.CompareTo(y.FriendsPerTier));
	}
}

[Serializable]
public class BonusRangeValue
{
	[SerializeField] private int m_min = 0;
	[SerializeField] private int m_max = 0;

	public BonusRangeValue() {}

	public BonusRangeValue(int min, int max)
	{
		m_min = min;
		m_max = max;
	}

	public int Min { get { return m_min; } }
	public int Max { get { return m_max; } }

	/// <summary>
	/// Adds right into left and returns that same left instance, so the left operand changes in
	/// place and right is untouched.
	/// </summary>
	public static BonusRangeValue operator +(BonusRangeValue left, BonusRangeValue right)
	{
		left.m_min += right.m_min;
		left.m_max += right.m_max;

		return left;
	}
}

[Serializable]
public class FacebookFriendBonus
{
	[SerializeField] private int m_friends_per_tier = 0;
	[SerializeField] private float m_currency_limited_bonus_percent_per_tier = 0f;

	public FacebookFriendBonusTier Tier { get; private set; }
	public int FriendsRequired { get; private set; }
	public int CurrencyLimitedBonusCumulative { get; private set; }
	public int FriendsPerTier { get { return m_friends_per_tier; } }
	/// <summary>
	/// Friends still needed to fill this tier: its size minus how far the count exceeds its
	/// threshold, floored at 0.
	/// </summary>
	public int FriendsUntilComplete { get { return Mathf.Max(0, m_friends_per_tier - (MonoBehaviourSingleton<SocialManager>.Instance.HighestAppUserFriendCount - FriendsRequired)); } }
	/// <summary>
	/// Per-tier bonus in whole units: the percent field times the base collect amount, rounded
	/// down.
	/// </summary>
	public int CurrencyLimitedBonusPerTier { get { return Mathf.FloorToInt(m_currency_limited_bonus_percent_per_tier * PlayerResourceCurrencyLimited.Instance.CollectAmountBase); } }
	/// <summary>
	/// Share of the tier filled, reaching 1 when complete; a tier of size zero reports 0 so there
	/// is no division by zero.
	/// </summary>
	public float Progress { get { return m_friends_per_tier > 0 ? (float)(m_friends_per_tier - FriendsUntilComplete) / (float)m_friends_per_tier : 0f; } }

	public void on_setup(FacebookFriendBonusTier tier, int friends_required, int currency_limited_bonus_cumulative)
	{
		Tier = tier;
		FriendsRequired = friends_required;
		CurrencyLimitedBonusCumulative = currency_limited_bonus_cumulative;
	}
}
