/*
 * Records gameplay statistics per player level and writes them out as one CSV table. Each instance
 * snapshots the level, time and three currency balances when it is built. It then counts grabs,
 * failures, missions, loot and resource gains through static game events until the player levels
 * up. At that point it freezes its totals, unsubscribes and appends a fresh instance to the static
 * list. init starts the list, and save builds a header whose prize, prize-line and resource-source
 * columns come from the collected data. It then writes one row per instance, placing values by
 * column indices computed from that header.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

/// <summary>
/// A data container used to collect data during the game and output that data to
/// a log file for viewing.
/// </summary>
public class LevelStats
{
    /// <summary>
    /// Relative path, so the file is written to the process's current working directory and
    /// replaced on each save.
    /// </summary>
    private const string BASE_FILE_NAME = "ClawAutomation.csv";

    /// <summary>
    /// Ordinal order is the CSV column order. PrizeLines, Prizes and the five Sources entries each
    /// expand to a variable number of columns, and Size is the entry count used as the loop bound.
    /// Every other entry needs a HEADER_STRINGS text, or build_header throws KeyNotFoundException.
    /// </summary>
    private enum Column
    {
        PlayerLevel,
        XPEnd,
        Grabs,
        NumActivatedRegen,
        TotalTime,
        MissionsCompleted,
        PrizeLines,
        Prizes,
        CapsulesResource,
        CapsulesBoost,
        Failures,
        CurrencyLimitedStart,
        CurrencyPrimaryStart,
        CurrencyPremiumStart,

        // these are evaluated dynamically to meet the sources collected
        CurrencyLimitedSources,
        CurrencyPrimarySources,
        CurrencyPremiumSources,
        PrizeWheelSpinSources,
        XPSources,
        Size
    }

    // NOTE: Must align with `Column`
    private static readonly Dictionary<Column, string> HEADER_STRINGS = new Dictionary<Column, string>()
    {
        { Column.PlayerLevel, "Player Level" },
        { Column.XPEnd, "Final XP" },
        { Column.Grabs, "Grabs" },
        { Column.NumActivatedRegen, "Num Activated Coin Regen" },
        { Column.TotalTime, "Total Time" },
        { Column.MissionsCompleted, "Missions Completed" },
        { Column.PrizeLines, "PrizeLines" },
        { Column.Prizes, "Prizes" },
        { Column.CapsulesResource, "Resource Capsules" },
        { Column.CapsulesBoost, "Boost Capsules" },
        { Column.Failures, "Forced Failures" },
        { Column.CurrencyLimitedStart, "Starting Coins" },
        { Column.CurrencyPrimaryStart, "Starting Tickets" },
        { Column.CurrencyPremiumStart, "Starting Gems" },
    };

    /// <summary>
    /// Per resource type, the sorted "Plural: Source" column names seen across all instances; save
    /// rebuilds it and the index helpers read it.
    /// </summary>
    private static Dictionary<PlayerResourceType, List<string>> s_columns_resource_sources = new Dictionary<PlayerResourceType, List<string>>();
    private static List<string> s_columns_prize_lines = null;
    private static List<string> s_columns_prize_names = null;

    /// <summary>
    /// Null until init; holds one entry per level reached, the last being the level still in
    /// progress.
    /// </summary>
    private static List<LevelStats> s_level_stats = null;
    /// <summary>
    /// Kept after build_header returns because build_string sizes each row from its comma count.
    /// </summary>
    private static string s_header = string.Empty;

    private float m_time_start = 0.0F;
    private float m_time_end = 0.0F;

    private int m_level = 0;
    private int m_xp_final = 0;
    private int m_activated_regen_collected = 0;
    private int m_grab_attempts = 0;
    private int m_missions_completed = 0;
    private int m_failures = 0;
    private int m_capsule_boost = 0;
    private int m_capsule_resource = 0;

    // starting compound resources
    private int m_currency_limited_start = 0;
    private int m_currency_primary_start = 0;
    private int m_currency_premium_start = 0;

    /// <summary>
    /// Set once, so later saves keep the end time, final XP and prize-line levels as first
    /// captured.
    /// </summary>
    private bool m_finalized = false;

    /// <summary>
    /// Sum of positive resource gains, keyed by resource type and then by source.
    /// </summary>
    private Dictionary<PlayerResourceType, Dictionary<PlayerResourceSource, int>> m_resource_sources =
        new Dictionary<PlayerResourceType, Dictionary<PlayerResourceSource, int>>();

    /// <summary>
    /// Maps a prize-line display name to its level and is filled in finalize; m_prizes maps a prize
    /// object name to how many were acquired.
    /// </summary>
    private Dictionary<string, int> m_prize_lines = new Dictionary<string, int>();
    private Dictionary<string, int> m_prizes = new Dictionary<string, int>();

    /// <summary>
    /// The static events keep this instance referenced until on_level_increased_listener removes
    /// these subscriptions.
    /// </summary>
    public LevelStats()
    {
        m_time_start = Time.time;

        m_level = Player.Instance.Level;

        m_currency_limited_start = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyLimited);
        m_currency_primary_start = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPrimary);
        m_currency_premium_start = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium);

        ClawLogic.on_grip_failed_event += on_grip_failed_listener;

        Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;

        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
        Mission.on_mission_complete_event += on_mission_complete_listener;
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;

        Player.on_level_increased_event += on_level_increased_listener;
    }

    /// <summary>
    /// Only the first call creates the list and its first instance; later calls do nothing.
    /// </summary>
    public static void init()
    {
        if (s_level_stats == null)
        {
            s_level_stats = new List<LevelStats>()
            {
                new LevelStats()
            };
        }
    }

    public static void save()
    {
        if (s_level_stats == null)
        {
            return;
        }

        try
        {
            StringBuilder sb = new StringBuilder();

            // The header must be built before any row, because it rebuilds the static column lists
            // and s_header that build_string and the index helpers read.
            sb.AppendLine(build_header());

            foreach (LevelStats stat in s_level_stats)
            {
                // Captures the end of the level still in progress; earlier levels were finalized
                // on level-up, so the call returns at once for them.
                stat.finalize();

                sb.AppendLine(stat.build_string());
            }

            File.WriteAllText(BASE_FILE_NAME, sb.ToString());
        } catch (System.Exception)
        {
            // This might fail because of the Google Play sandbox.
        }
    }

    private static string build_header()
    {
        s_header = string.Empty;

        List<string> columns = null;

        build_prize_lines();
        build_prize_names();
        build_resource_sources();
        
        // Every emitted column gets a trailing comma, so the header ends with one. A prize-line or
        // prize group with no names still emits one empty column, while a resource group absent
        // from the data emits nothing. get_column_index mirrors both cases.
        for (int i = 0, n = (int)Column.Size; i < n; ++i)
        {
            if (i == (int)Column.PrizeLines)
            {
                s_header += string.Join(",", s_columns_prize_lines.ToArray()) + ",";
            } else if (i == (int)Column.Prizes)
            {
                s_header += string.Join(",", s_columns_prize_names.ToArray()) + ",";
            } else if (i == (int)Column.CurrencyLimitedSources)
            {
                if (s_columns_resource_sources.TryGetValue(PlayerResourceType.CurrencyLimited, out columns))
                {
                    s_header += string.Join(",", columns.ToArray()) + ",";
                }
            } else if (i == (int)Column.CurrencyPrimarySources)
            {
                if (s_columns_resource_sources.TryGetValue(PlayerResourceType.CurrencyPrimary, out columns))
                {
                    s_header += string.Join(",", columns.ToArray()) + ",";
                }
            } else if (i == (int)Column.CurrencyPremiumSources)
            {
                if (s_columns_resource_sources.TryGetValue(PlayerResourceType.CurrencyPremium, out columns))
                {
                    s_header += string.Join(",", columns.ToArray()) + ",";
                }
            } else if (i == (int)Column.PrizeWheelSpinSources)
            {
                if (s_columns_resource_sources.TryGetValue(PlayerResourceType.PrizeWheelSpin, out columns))
                {
                    s_header += string.Join(",", columns.ToArray()) + ",";
                }
            } else if (i == (int)Column.XPSources)
            {
                if (s_columns_resource_sources.TryGetValue(PlayerResourceType.XP, out columns))
                {
                    s_header += string.Join(",", columns.ToArray()) + ",";
                }
            } else
            {
                s_header += HEADER_STRINGS[(Column)i] + ",";
            }
        }

        return s_header;
    }

    private static void build_prize_lines()
    {
        s_columns_prize_lines = new List<string>();

        foreach (PrizeLine prize_line in PrizeLineManager.Instance.CurrentPrizeLines)
        {
            s_columns_prize_lines.Add(prize_line.DisplayName);
        }

        // Sorted so column positions are stable; taken from the prize lines current at save time,
        // not from each instance's own data.
        s_columns_prize_lines.Sort();
    }

    private static void build_prize_names()
    {
        s_columns_prize_names = new List<string>();

        foreach (var level_stat in s_level_stats)
        {
            foreach (var prize_name in level_stat.m_prizes.Keys)
            {
                if (!s_columns_prize_names.Contains(prize_name))
                {
                    s_columns_prize_names.Add(prize_name);
                }
            }
        }

        // Union of prize names over all levels, without duplicates and sorted.
        s_columns_prize_names.Sort();
    }

    /// <summary>
    /// Build the resource sources columns.
    ///
    /// NOTE: Must be called before creating the header.
    /// </summary>
    private static void build_resource_sources()
    {
        s_columns_resource_sources = new Dictionary<PlayerResourceType, List<string>>();

        foreach (LevelStats stat in s_level_stats)
        {
            foreach (KeyValuePair<PlayerResourceType, Dictionary<PlayerResourceSource, int>> pair in stat.m_resource_sources)
            {
                List<string> columns = null;

                if (!s_columns_resource_sources.TryGetValue(pair.Key, out columns))
                {
                    columns = new List<string>();
                    s_columns_resource_sources[pair.Key] = columns;
                }

                // The name must match the format built in get_column_index(type, source) exactly,
                // or IndexOf there cannot find the column.
                string resource_name = StringDefinitions.build_plurality(pair.Key);

                foreach (KeyValuePair<PlayerResourceSource, int> inner_pair in pair.Value)
                {
                    string column_name = string.Format("{0}: {1}", resource_name, inner_pair.Key.ToString());

                    if (!columns.Contains(column_name))
                    {
                        columns.Add(column_name);
                    }
                }

                columns.Sort();
            }
        }
    }

    private static int get_column_index_prize_line(string key)
    {
        // IndexOf gives -1 for an unknown name, which points one column before the group;
        // build_string writes a value only when is_index_valid accepts the index.
        return get_column_index(Column.PrizeLines) + s_columns_prize_lines.IndexOf(key);
    }

    private static int get_column_index_prize(string key)
    {
        return get_column_index(Column.Prizes) + s_columns_prize_names.IndexOf(key);
    }

    private static int get_column_index(PlayerResourceType resource_type, PlayerResourceSource source)
    {
        Column resource_column;

        if (resource_type == PlayerResourceType.CurrencyLimited)
        {
            resource_column = Column.CurrencyLimitedSources;
        } else if (resource_type == PlayerResourceType.CurrencyPrimary)
        {
            resource_column = Column.CurrencyPrimarySources;
        } else if (resource_type == PlayerResourceType.CurrencyPremium)
        {
            resource_column = Column.CurrencyPremiumSources;
        } else if (resource_type == PlayerResourceType.PrizeWheelSpin)
        {
            resource_column = Column.PrizeWheelSpinSources;
        } else if (resource_type == PlayerResourceType.XP)
        {
            resource_column = Column.XPSources;
        } else
        {
            // Resource types with no Sources column get -1.
            return -1;
        }

        string col = string.Format("{0}: {1}", StringDefinitions.build_plurality(resource_type), source.ToString());
        // The dictionary lookup relies on build_resource_sources having already run over this
        // instance's data, which save ensures by building the header first.
        return get_column_index(resource_column) + s_columns_resource_sources[resource_type].IndexOf(col);
    }

    private static int get_column_index(Column column)
    {
        int index = (int)column;
        // Prize groups add Count-1, clamped at zero because an empty group still takes one column.
        // Example: with 3 prize lines and 2 prizes, Prizes sits at 7+2=9 and Failures at
        // 10+2+1=13.
        index += (column > Column.PrizeLines ? Mathf.Max(0, s_columns_prize_lines.Count - 1) : 0);
        index += (column > Column.Prizes ? Mathf.Max(0, s_columns_prize_names.Count - 1) : 0);

        List<string> columns = null;

        // Resource groups add Count-1, with a missing group counted as 0, which gives -1 because
        // build_header skips that group entirely. Example: with the prize counts above, no
        // CurrencyLimited sources and 2 CurrencyPrimary sources, CurrencyPrimarySources resolves
        // to 15+2+1-1=17 and spans columns 17 and 18.
        if (column > Column.CurrencyLimitedSources)
        {
            index += (s_columns_resource_sources.TryGetValue(PlayerResourceType.CurrencyLimited, out columns) ? columns.Count : 0) - 1;
        }

        if (column > Column.CurrencyPrimarySources)
        {
            index += (s_columns_resource_sources.TryGetValue(PlayerResourceType.CurrencyPrimary, out columns) ? columns.Count : 0) - 1;
        }

        if (column > Column.CurrencyPremiumSources)
        {
            index += (s_columns_resource_sources.TryGetValue(PlayerResourceType.CurrencyPremium, out columns) ? columns.Count : 0) - 1;
        }

        if (column > Column.PrizeWheelSpinSources)
        {
            index += (s_columns_resource_sources.TryGetValue(PlayerResourceType.PrizeWheelSpin, out columns) ? columns.Count : 0) - 1;
        }

        if (column > Column.XPSources)
        {
            index += (s_columns_resource_sources.TryGetValue(PlayerResourceType.XP, out columns) ? columns.Count : 0) - 1;
        }

        return index;
    }

    /// <summary>
    /// Captures the end time, current XP and prize-line levels once; the guard makes repeated calls
    /// from level-up and save harmless.
    /// </summary>
    private void finalize()
    {
        if (m_finalized)
        {
            return;
        }

        m_time_end = Time.time;

        m_xp_final = PlayerResourceManager.Instance.get_amount(PlayerResourceType.XP);

        foreach (PrizeLine prize_line in PrizeLineManager.Instance.CurrentPrizeLines)
        {
            m_prize_lines[prize_line.DisplayName] = prize_line.Level;
        }

        m_finalized = true;
    }

    /// <summary>
    /// Closes this level's record and hands event tracking to a new instance. The new instance
    /// subscribes to on_level_increased_event during this very raise but does not receive it,
    /// because a C# multicast delegate invokes the list as it was when raised.
    /// </summary>
    private void on_level_increased_listener(int level)
    {
        finalize();
        ClawLogic.on_grip_failed_event -= on_grip_failed_listener;
        Statistics.on_grab_attempts_changed_event -= on_grab_attempts_changed_listener;
        LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
        Mission.on_mission_complete_event -= on_mission_complete_listener;
        PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
        Player.on_level_increased_event -= on_level_increased_listener;

        // The new instance reads Player.Instance.Level and the currency balances as they are at
        // this moment.
        s_level_stats.Add(new LevelStats());
    }

    private void on_grab_attempts_changed_listener(int delta)
    {
        // Adds the delta as given, so a negative change lowers the count.
        m_grab_attempts += delta;
    }

    private void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        LootBase data = loot_event_data.loot;

        // Prizes are counted per object name; loot of any other type is ignored.
        if (data is LootPrize)
        {
            if (!m_prizes.ContainsKey(data.ObjectName))
            {
                m_prizes[data.ObjectName] = 0;
            }

            ++m_prizes[data.ObjectName];
        } else if (data is LootCapsuleResource)
        {
            ++m_capsule_resource;
        } else if (data is LootCapsuleBoost)
        {
            ++m_capsule_boost;
        }
    }

    private void on_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
    {
        // Only gains are tracked; a zero delta still creates the source entry and so produces a
        // CSV column showing 0.
        if (delta < 0)
        {
            return;
        }

        Dictionary<PlayerResourceSource, int> sources = null;

        if (!m_resource_sources.TryGetValue(resource_type, out sources))
        {
            sources = new Dictionary<PlayerResourceSource, int>();
            m_resource_sources[resource_type] = sources;
        }
        
        if (!sources.ContainsKey(source))
        {
            sources[source] = 0;
        }

        sources[source] += delta;

        // Counts how many times this source paid out, not the amount gained.
        if (source == PlayerResourceSource.PlayerActivatedRegen)
        {
            ++m_activated_regen_collected;
        }
    }

    private void on_grip_failed_listener(WorldObject world_object)
    {
        ++m_failures;
    }

    private void on_mission_complete_listener(Mission mission, bool force_skipped)
    {
        // Force-skipped missions are counted as completed too.
        ++m_missions_completed;
    }

    private string build_string()
    {
        // One field per header comma plus one, so the header's trailing comma leaves a last field
        // that is always empty, and each row also ends with a comma. Unset fields stay null, and
        // String.Join writes them as empty cells.
        string[] fields = new string[s_header.Count(x => x == ',') + 1];

        fields[get_column_index(Column.PlayerLevel)] = m_level.ToString();
        fields[get_column_index(Column.XPEnd)] = m_xp_final.ToString();
        fields[get_column_index(Column.Grabs)] = m_grab_attempts.ToString();
        fields[get_column_index(Column.NumActivatedRegen)] = m_activated_regen_collected.ToString();
        // Whole seconds rounded up, e.g. 12.2 s becomes 13.
        fields[get_column_index(Column.TotalTime)] = Mathf.CeilToInt(m_time_end - m_time_start).ToString();
        fields[get_column_index(Column.MissionsCompleted)] = m_missions_completed.ToString();
        fields[get_column_index(Column.CapsulesResource)] = m_capsule_resource.ToString();
        fields[get_column_index(Column.CapsulesBoost)] = m_capsule_boost.ToString();
        fields[get_column_index(Column.Failures)] = m_failures.ToString();
        fields[get_column_index(Column.CurrencyLimitedStart)] = m_currency_limited_start.ToString();
        fields[get_column_index(Column.CurrencyPrimaryStart)] = m_currency_primary_start.ToString();
        fields[get_column_index(Column.CurrencyPremiumStart)] = m_currency_premium_start.ToString();

        // The PrizeLines columns have no fixed value; their cells are filled only for names found
        // in this level's prize lines.
        foreach (KeyValuePair<string, int> pair in m_prize_lines)
        {
            int index = get_column_index_prize_line(pair.Key);
            
            if (GameHelper.is_index_valid(fields, index))
            {
                fields[index] = pair.Value.ToString();
            }

        }

        foreach (KeyValuePair<string, int> pair in m_prizes)
        {
            int index = get_column_index_prize(pair.Key);

            if (GameHelper.is_index_valid(fields, index))
            {
                fields[index] = pair.Value.ToString();
            }
        }

        foreach (KeyValuePair<PlayerResourceType, Dictionary<PlayerResourceSource, int>> outer in m_resource_sources)
        {
            foreach (KeyValuePair<PlayerResourceSource, int> inner in outer.Value)
            {
                int index = get_column_index(outer.Key, inner.Key);

                if (GameHelper.is_index_valid(fields, index))
                {
                    fields[index] = inner.Value.ToString();
                }
            }
        }

        return String.Join(",", fields);
    }
}
