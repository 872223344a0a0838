/*
 * Reports Google Play Games achievements from game statistics and events. Each achievement is an
 * id paired with a goal. on_setup first re-checks the counted statistics so that goals already met
 * are reported as complete, reports finished machines, and then subscribes static listeners to
 * game events. Each listener reads the relevant statistic and passes it to check_for_completion,
 * which reports 100% progress once the goal is reached, or to increment_progress, which makes the
 * same check and otherwise adds steps through PlayGamesPlatform. Two achievements rely on state
 * kept here: claw procs counted per frame, and a sliding window of loot collection times.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;

public class Achievements {

	/// <summary>
	/// Each pair holds the achievement id as Key and the goal a statistic must reach as Value;
	/// check_for_completion compares the statistic against Value.
	/// </summary>
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_BOOST_TIME_600 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQFg", 600);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CLAW_UPGRADE_400 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQDQ", 400);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CLAW_BONUS_ACTIVE_3 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQGA", 3);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CLAW_BONUS_ACTIVATE_UNIQUE_8 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQGw", 10);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CLAW_BONUS_ACTIVATE_2000 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQDg", 2000);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CLAW_LEVEL_75 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQGQ", 75);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CURRENCY_LIMITED_ACQUIRE_10000 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQCQ", 10000);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CURRENCY_LIMITED_COLLECTION_50 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQAg", 50);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_CURRENCY_PRIMARY_ACQUIRE_5000 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQDw", 5000);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_LOGIN_REWARD_DAY_FINAL = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQFQ", 4);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_LOOT_BASE_ACQUIRE_10000 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQCA", 10000);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_LOOT_BASE_ACQUIRE_TIME_30 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQHA", 30);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_LOOT_CAPSULE_ACQUIRE_5000 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQBw", 5000);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_LOOT_CAPSULE_CLAW_ACQUIRE_100 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQDA", 100);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_LOOT_PRIZE_ACQUIRE_2000 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQBg", 2000);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_MISSIONS_COMPLETE_500 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQCw", 500);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_PLAYER_LEVEL_50 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQBQ", 50);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_POWER_TORNADO_ACTIVE_2 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQFw", 2);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_PRIZE_LINE_MAXED_1 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQAw", 1);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_PRIZE_LINE_LEVELS_50 = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQCg", 50);
	private static readonly KeyValuePair<string /* Id */, int /* Goal */> ACHIEVEMENT_PRIZE_FIVE_STAR = new KeyValuePair<string, int>("CgkI_8aC3qgREAIQBA", 1);
	/// <summary>
	/// Machine completion achievements have no goal, only one id per machine type; machine types
	/// missing from this table report nothing.
	/// </summary>
	private static readonly Dictionary<MachineType /* Machine Type */, string /* Id */> ACHIEVEMENT_MACHINE_COMPLETE = new Dictionary<MachineType, string>() {
		{ MachineType.Arcade, "CgkI_8aC3qgREAIQEA" },
		{ MachineType.Boardwalk, "CgkI_8aC3qgREAIQEQ" },
		{ MachineType.DeepSea, "CgkI_8aC3qgREAIQEg" },
		{ MachineType.LostRuins, "CgkI_8aC3qgREAIQEw" },
		{ MachineType.FantasyLand, "CgkI_8aC3qgREAIQFA" },
		{ MachineType.StarryNile, "CgkI_8aC3qgREAIQHQ" },
	};

	/// <summary>
	/// Holds the timestamps of the most recent loot acquisitions, never more than the goal of the
	/// window achievement; the list is created with that goal as its capacity.
	/// </summary>
	private static List<float> s_collection_times = new List<float>(ACHIEVEMENT_LOOT_BASE_ACQUIRE_TIME_30.Value);
	/// <summary>
	/// Holds the frame of the latest claw proc and how many procs have happened in that frame;
	/// together they count the procs that land in a single frame.
	/// </summary>
	private static int s_claw_proc_frame = 0;
	private static int s_claw_proc_counter = 0;

	/// <summary>
	/// The initial checks read the ClawInventory, Player and PrizeLineManager singletons, so those
	/// need to be set up before this runs.
	/// </summary>
	public static void on_setup() {
		// Force update if externally unlocked.
		check_for_completion(ACHIEVEMENT_BOOST_TIME_600, Mathf.FloorToInt(Statistics.TotalBoostTime));
		check_for_completion(ACHIEVEMENT_CLAW_UPGRADE_400, Statistics.NumClawUpgrades);
		check_for_completion(ACHIEVEMENT_CLAW_BONUS_ACTIVATE_UNIQUE_8, Statistics.NumClawBonusUniqueActivated);
		check_for_completion(ACHIEVEMENT_CLAW_BONUS_ACTIVATE_2000, Statistics.NumClawBonusActivated);
		// The level achievement has no running total, so any claw at or above the goal passes the
		// goal itself, and no such claw passes 0.
		check_for_completion(ACHIEVEMENT_CLAW_LEVEL_75, (MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Find(x => x.Level >= ACHIEVEMENT_CLAW_LEVEL_75.Value) != null)? ACHIEVEMENT_CLAW_LEVEL_75.Value : 0);
		check_for_completion(ACHIEVEMENT_CURRENCY_LIMITED_ACQUIRE_10000, Statistics.get_num_acquired(PlayerResourceType.CurrencyLimited));
		check_for_completion(ACHIEVEMENT_CURRENCY_LIMITED_COLLECTION_50, Statistics.NumCurrencyLimitedCollected);
		check_for_completion(ACHIEVEMENT_CURRENCY_PRIMARY_ACQUIRE_5000, Statistics.get_num_acquired(PlayerResourceType.CurrencyPrimary));
		check_for_completion(ACHIEVEMENT_LOGIN_REWARD_DAY_FINAL, Statistics.NumLoginRewardFinal);
		check_for_completion(ACHIEVEMENT_LOOT_BASE_ACQUIRE_10000, Statistics.NumLootAquired);
		check_for_completion(ACHIEVEMENT_LOOT_CAPSULE_ACQUIRE_5000, Statistics.NumLootCapsuleAquired);
		check_for_completion(ACHIEVEMENT_LOOT_CAPSULE_CLAW_ACQUIRE_100, Statistics.NumLootCapsuleClawAquired);
		check_for_completion(ACHIEVEMENT_LOOT_PRIZE_ACQUIRE_2000, Statistics.NumLootPrizeAquired);
		check_for_completion(ACHIEVEMENT_MISSIONS_COMPLETE_500, Statistics.NumMissionsCompleted);
		check_for_completion(ACHIEVEMENT_PLAYER_LEVEL_50, MonoBehaviourSingleton<Player>.Instance.Level);
		check_for_completion(ACHIEVEMENT_PRIZE_LINE_MAXED_1, MonoBehaviourSingleton<PrizeLineManager>.Instance.NumPrizeLinesMaxed);
		check_for_completion(ACHIEVEMENT_PRIZE_LINE_LEVELS_50, MonoBehaviourSingleton<PrizeLineManager>.Instance.NumPrizeLineLevels);
		check_for_completion(ACHIEVEMENT_PRIZE_FIVE_STAR, Statistics.get_num_acquired(LootPrizeRarity.Five));

		// Machines have no count to compare, so each machine whose prize lines are complete is
		// reported at 100% directly.
		foreach (var pair in ACHIEVEMENT_MACHINE_COMPLETE) {
			if (MonoBehaviourSingleton<PrizeLineManager>.Instance.is_complete(pair.Key)) {
				UnityEngine.Social.ReportProgress(pair.Value, 100.0, on_report_progress);
			}
		}

		// The listeners are attached after the checks above, so from here on progress is driven
		// only by events.
		Boost.on_boost_deactivated_event += on_boost_deactivated_listener;
		ClawBonusBase.on_claw_proc_event += on_claw_proc_listener;
		ClawSaveData.on_claw_upgraded_event += on_claw_upgraded_listener;
		LoginRewardManager.on_login_reward_event += on_login_reward_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		Mission.on_mission_complete_event += on_mission_complete_listener;
		Player.on_level_increased_event += on_player_level_increased_listener;
		PlayerResource.on_resource_changed_event += on_player_resource_changed_listener;
		PlayerResourceCurrencyLimited.on_currency_limted_collected_event += on_currency_limted_collected_listener;
		PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
		PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;
		PowerTornado.on_power_tornado_activate_event += on_power_tornado_activated_listener;
	}

	/// <summary>
	/// Shared callback for every report; the success flag is ignored.
	/// </summary>
	static void on_report_progress(bool success) {
	}

	static void on_boost_deactivated_listener(Boost boost) {
		check_for_completion(ACHIEVEMENT_BOOST_TIME_600, Mathf.FloorToInt(Statistics.TotalBoostTime));
	}

	/// <summary>
	/// Counts procs within one frame for the three-at-once achievement. For example, three procs in
	/// frame 500 store 500 as the frame and take the counter to 1, 2, then 3, and the third proc
	/// reaches the goal of 3. The first proc in frame 501 resets the counter to 0 and then raises
	/// it to 1.
	/// </summary>
	static void on_claw_proc_listener(ClawBonusBase claw_bonus) {
		if (s_claw_proc_frame < Time.frameCount) {
			s_claw_proc_frame = Time.frameCount;
			s_claw_proc_counter = 0;
		}
		// After the reset above, this holds whenever the stored frame is the current one.
		if (s_claw_proc_frame == Time.frameCount) {
			s_claw_proc_counter += 1;
		}
		check_for_completion(ACHIEVEMENT_CLAW_BONUS_ACTIVE_3, s_claw_proc_counter);
		check_for_completion(ACHIEVEMENT_CLAW_BONUS_ACTIVATE_UNIQUE_8, Statistics.NumClawBonusUniqueActivated);
		increment_progress(ACHIEVEMENT_CLAW_BONUS_ACTIVATE_2000, Statistics.NumClawBonusActivated);
	}

	/// <summary>
	/// The level check uses only the upgraded claw's own level, so a single claw reaching the goal
	/// completes the achievement.
	/// </summary>
	static void on_claw_upgraded_listener(ClawSaveData claw_save_data, ClawAttribute[] attributes) {
		increment_progress(ACHIEVEMENT_CLAW_UPGRADE_400, Statistics.NumClawUpgrades);
		check_for_completion(ACHIEVEMENT_CLAW_LEVEL_75, claw_save_data.Level);
	}

	static void on_currency_limted_collected_listener(int amount_collected) {
		increment_progress(ACHIEVEMENT_CURRENCY_LIMITED_COLLECTION_50, Statistics.NumCurrencyLimitedCollected);
	}

	static void on_login_reward_listener(LoginRewardSlot login_reward_slot) {
		check_for_completion(ACHIEVEMENT_LOGIN_REWARD_DAY_FINAL, Statistics.NumLoginRewardFinal);
	}

	/// <summary>
	/// One loot item can match several branches: a prize, a capsule and a capsule claw each advance
	/// their own achievement, and every loot item advances the base count.
	/// </summary>
	static void on_loot_acquired_listener(LootEventData loot_event_data) {
		LootPrize loot_prize = loot_event_data.loot as LootPrize;
		if (loot_prize != null) {
			if (loot_prize.Rarity == LootPrizeRarity.Five) {
				check_for_completion(ACHIEVEMENT_PRIZE_FIVE_STAR, Statistics.get_num_acquired(LootPrizeRarity.Five));
			}
			increment_progress(ACHIEVEMENT_LOOT_PRIZE_ACQUIRE_2000, Statistics.NumLootPrizeAquired);
		}
		if (loot_event_data.loot is LootCapsule) {
			increment_progress(ACHIEVEMENT_LOOT_CAPSULE_ACQUIRE_5000, Statistics.NumLootCapsuleAquired);
		}
		if (loot_event_data.loot is LootCapsuleClaw) {
			increment_progress(ACHIEVEMENT_LOOT_CAPSULE_CLAW_ACQUIRE_100, Statistics.NumLootCapsuleClawAquired);
		}
		increment_progress(ACHIEVEMENT_LOOT_BASE_ACQUIRE_10000, Statistics.NumLootAquired);

		// Works as a sliding window. When the window is full, the oldest time is dropped before
		// the new one is added, so the list holds only the latest 30 times.
		if (s_collection_times.Count == ACHIEVEMENT_LOOT_BASE_ACQUIRE_TIME_30.Value) {
			s_collection_times.RemoveAt(0);
		}
		s_collection_times.Add(Time.time);

		// Only a full window is judged. For example, if the 30 latest acquisitions happened from
		// Time.time 100.0 to 158.5, the span is 58.5 seconds, which is within 60, so the
		// achievement is reported complete.
		if (s_collection_times.Count == ACHIEVEMENT_LOOT_BASE_ACQUIRE_TIME_30.Value) {
			if ((s_collection_times[ACHIEVEMENT_LOOT_BASE_ACQUIRE_TIME_30.Value - 1] - s_collection_times[0]) <= 60) {
				UnityEngine.Social.ReportProgress(ACHIEVEMENT_LOOT_BASE_ACQUIRE_TIME_30.Key, 100.0, on_report_progress);
			}
		}
	}

	static void on_mission_complete_listener(Mission mission, bool force_skipped) {
		increment_progress(ACHIEVEMENT_MISSIONS_COMPLETE_500, Statistics.NumMissionsCompleted);
	}

	/// <summary>
	/// The new level itself is the statistic, so reaching the goal level reports completion, and
	/// each lower level adds one step.
	/// </summary>
	static void on_player_level_increased_listener(int level) {
		increment_progress(ACHIEVEMENT_PLAYER_LEVEL_50, level);
	}

	/// <summary>
	/// Only gains count. For example, gaining 250 primary currency adds 250 steps, unless the
	/// acquired total already meets 5000, in which case completion is reported instead.
	/// </summary>
	static void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source) {
		if (delta > 0) {
			if (resource_type == PlayerResourceType.CurrencyLimited) {
				increment_progress(ACHIEVEMENT_CURRENCY_LIMITED_ACQUIRE_10000, Statistics.get_num_acquired(PlayerResourceType.CurrencyLimited), delta);
			}
			if (resource_type == PlayerResourceType.CurrencyPrimary) {
				increment_progress(ACHIEVEMENT_CURRENCY_PRIMARY_ACQUIRE_5000, Statistics.get_num_acquired(PlayerResourceType.CurrencyPrimary), delta);
			}
		}
	}

	/// <summary>
	/// A completed prize line rechecks the count of maxed lines and adds one step toward the levels
	/// achievement.
	/// </summary>
	static void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type) {
		check_for_completion(ACHIEVEMENT_PRIZE_LINE_MAXED_1, MonoBehaviourSingleton<PrizeLineManager>.Instance.NumPrizeLinesMaxed);
		increment_progress(ACHIEVEMENT_PRIZE_LINE_LEVELS_50, MonoBehaviourSingleton<PrizeLineManager>.Instance.NumPrizeLineLevels);
	}

	/// <summary>
	/// The lookup uses the current machine type; if that type has no entry in the table, nothing is
	/// reported.
	/// </summary>
	static void on_all_current_prize_lines_complete_listener() {
		var achievement = string.Empty;
		if (ACHIEVEMENT_MACHINE_COMPLETE.TryGetValue(MachineManager.CurrentMachineType, out achievement)) {
			UnityEngine.Social.ReportProgress(achievement, 100.0, on_report_progress);
		}
	}

	/// <summary>
	/// The active count comes from the event itself rather than from Statistics; reaching the goal
	/// of 2 reports completion.
	/// </summary>
	static void on_power_tornado_activated_listener(int active_count) {
		if (active_count >= ACHIEVEMENT_POWER_TORNADO_ACTIVE_2.Value) {
			UnityEngine.Social.ReportProgress(ACHIEVEMENT_POWER_TORNADO_ACTIVE_2.Key, 100.0, on_report_progress);
		}
	}

	/// <summary>
	/// Returns true when the goal is met so callers can skip further work. The report is sent on
	/// every call that qualifies, including repeated calls after completion.
	/// </summary>
	static bool check_for_completion(KeyValuePair<string /* Id */, int /* Goal */> achievement, int statistic) {
		if (statistic >= achievement.Value) {
			UnityEngine.Social.ReportProgress(achievement.Key, 100.0, on_report_progress);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Completion is checked before incrementing, so once the statistic reaches the goal, full
	/// progress is reported directly instead of as steps. A delta of zero or less sends nothing;
	/// otherwise delta steps, 1 by default, are added.
	/// </summary>
	static void increment_progress(KeyValuePair<string /* Id */, int /* Goal */> achievement, int statistic, int delta = 1) {
		if (check_for_completion(achievement, statistic)) {
			return;
		}
		if (delta <= 0) {
			return;
		}
		PlayGamesPlatform.Instance.IncrementAchievement(achievement.Key, delta, on_report_progress);
	}
}
