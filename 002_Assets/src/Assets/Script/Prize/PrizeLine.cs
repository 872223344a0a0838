/*
 * Tracks one prize line's level, from 0 to MAX_LEVEL, for a single machine and saves it under a
 * key built from that machine and the line type. Once on_setup subscribes it to loot acquisition,
 * each prize of this line type gained on the current non-tutorial machine triggers an upgrade
 * check. The check passes when every prize in the line has reached its current bonus threshold. On
 * success the prizes trade in their sets, the level rises, on_prize_line_complete_event fires, and
 * the check repeats while the line stays eligible.
 */
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Collections.Generic;
using System;

public class PrizeLine : MonoBehaviour, ISortable, IScrollViewData
{
	#region Constants
	/// <summary>
	/// Upper bound for Level, used by the setter, debug_set_level and IsMaxed; PrizeLineManager
	/// also counts MAX_LEVEL tiers per line.
	/// </summary>
	public const int MAX_LEVEL = 6;
	#endregion

	#region Editor Fields
	[SerializeField] private MachineType m_machine_type;
    [SerializeField] private PrizeLineType m_prize_line_type;
	[SerializeField] private PrizeLineBonusType m_bonus_type;

    [SerializeField] private string m_icon_name;

    [SerializeField] private string m_display_name;
    [SerializeField] private string m_display_name_singular;
    #endregion

    #region Private Fields
    private int m_level;
    #endregion

    #region Public Properties
    public int Level
    {
        get { return m_level; }
        // The setter clamps into 0..MAX_LEVEL, so a saved 9 loads as 6 and a saved -1 loads as 0.
        private set
        {
            if (m_level != value)
            {
                m_level = Mathf.Clamp(value, 0, MAX_LEVEL);
            }
        }
    }

    public bool IsMaxed
    {
        get { return Level >= MAX_LEVEL; }
    }
    #endregion

    #region Events
    /// <summary>
    /// Static event shared by all lines and raised once for each level gained, passing the line and
    /// how the triggering loot was acquired.
    /// </summary>
    public static event Action<PrizeLine, AcquisitionType> on_prize_line_complete_event;
    #endregion

    #region IScrollViewData Members and Variables
    public MachineType MachineType
    {
        get { return m_machine_type; }
    }

    public PrizeLineType PrizeLineType
    {
        get { return m_prize_line_type; }
    }

    public PrizeLineBonusType BonusType
    {
        get { return m_bonus_type; }
    }

    public string DisplayName
    {
        get { return m_display_name; }
    }
    
    public string DisplayNameSingular
    {
        get { return m_display_name_singular; }
    }

    public string IconName
    {
        get { return m_icon_name; }
    }
    #endregion

    #region ISortable Members
    public int SortWeight
    {
        // Sorting uses the numeric value of the PrizeLineType enum.
        get { return (int)m_prize_line_type; }
    }

    public string ObjectName
    {
    	get { return this.name; }
    }
    #endregion

    #region Public Methods
    // Gets the number of prizes collected within this Prize Line, including the bonus prizes amount needed to upgrade.
    public void get_prize_counts(out int current, out int required)
    {
        current = 0;
        required = 0;

        List<LootPrize> prizes = PrizeManager.Instance.get_prizes(m_machine_type, m_prize_line_type, SortType.DisplayName);
        foreach(LootPrize prize in prizes)
        {
        	// Once the line is maxed, required stays 0 while current still counts capped prizes.
        	// Example: thresholds 3 and 5 with counts 4 and 2 give current 3 + 2 = 5 and required
        	// 8.
        	required += (IsMaxed) ? 0 : prize.CurrentBonusLevelThreshold;
        	current += Mathf.Min(prize.PrizeCount, prize.CurrentBonusLevelThreshold);
        }
    }

    /// <summary>
    /// Calls compile only when DEBUG or UNITY_EDITOR is defined; it writes the field directly,
    /// clamped, and raises no completion event.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_set_level(int value)
    {
    	m_level = Mathf.Clamp(value, 0, MAX_LEVEL);
    }
    #endregion
    
    #region SaveSystem
    private string LevelSaveKey
    {
        // The key combines the machine's save-key base with the numeric line type, so renumbering
        // PrizeLineType changes which saved level is read.
        get { return Machine.get_save_key_base(MachineType) + "PrizeLine[" + ((int)PrizeLineType).ToString() + "]::Level"; }
    }

    public void on_setup()
    {
    	// Until this subscription exists, acquired loot never advances the level.
    	LootBase.on_loot_acquired_event += on_loot_acquired_listener;
    }
    
    public void load()
    {
        Level = SaveSystem.get_int(LevelSaveKey, 0);
    }

    public void save()
    {
        SaveSystem.set_int(LevelSaveKey, Level);
    }

    void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        // Loot is ignored while another machine, or the tutorial, is current.
        if(MachineManager.CurrentMachineType != MachineType || MachineManager.CurrentMachineType == MachineType.Tutorial)
        {
            return;
        }

        LootPrize prize = loot_event_data.loot as LootPrize;
        // Non-prize loot and prizes of other line types are skipped; the machine is checked only
        // through the current machine, not on the prize.
        if(prize == null || PrizeLineType != prize.PrizeLineType)
        {
            return;
        }

        update_bonus_level(MachineManager.CurrentMachineType, loot_event_data.acquisition_type);
    }
    
    // Increments the Bonus Level of this Prize Line if all Prizes are eligible for upgrade.
    // Recursively calls to upgrade multiple levels at once and maintain eligibility throughout.
    void update_bonus_level(MachineType machine, AcquisitionType acquisition_type)
    {
        if(IsMaxed)
        {
            return;
        }

        List<LootPrize> prizes = PrizeManager.Instance.get_prizes(machine, PrizeLineType, SortType.DisplayName);
        foreach(LootPrize prize in prizes)
        {
            if(prize.PrizeCount < prize.CurrentBonusLevelThreshold)
            {
                return;
            }
        }
        
        foreach(LootPrize prize in prizes)
        {
            // Trade-in receives the level before it is incremented.
            prize.trade_in_bonus_set(Level);
        }

        Level++;

        if (on_prize_line_complete_event != null)
        {
            on_prize_line_complete_event(this, acquisition_type);
        }

        // Recursion stops once the line maxes or any prize falls short, so one acquisition can
        // raise several levels, each firing its own event.
        update_bonus_level(machine, acquisition_type);
    }
    #endregion
}
