/*
 * Owns every PrizeLine found under this object and keeps a cached list of the lines that belong to
 * the machine now in use. Awake gathers the lines. on_setup subscribes to machine changes and line
 * completions, then forwards setup to each line. Lookups reuse the cache when it matches the
 * requested machine and otherwise scan all lines. Load and save run the base singleton step first,
 * then each line. When a completion leaves every current line maxed,
 * on_all_current_prize_lines_complete_event fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;

public class PrizeLineManager : MonoBehaviourSingletonVersioned<PrizeLineManager>
{
    #region Events
    /// <summary>
    /// Raised after a line levels up if every line of the current machine is then maxed.
    /// </summary>
    public static event System.Action on_all_current_prize_lines_complete_event;
    #endregion

    #region Public Properties
    public List<PrizeLine> PrizeLines { get; private set; }
    /// <summary>
    /// Holds the lines for the machine last reported by on_machine_changed_event, and stays null
    /// until the first change.
    /// </summary>
    public List<PrizeLine> CurrentPrizeLines { get; private set; }

    public override int SystemVersion
    {
        get { return 1; }
    }

    protected override string SystemSaveKey
    {
        get { return "PrizeLineManager"; }
    }

    public int NumPrizeLinesMaxed
    {
        get
        {
            // Counts maxed lines across every machine, not just the current one.
            return PrizeLines.FindAll(x => x.IsMaxed).Count;
        }
    }

    public int NumPrizeLineLevels
    {
        get
        {
            int levels = 0;
            // Sums levels across all machines; for example, lines at 6 and 2 give 8.
            PrizeLines.ForEach(x => levels += x.Level);
            return levels;
        }
    }
    #endregion

    #region Public Methods
    public void on_setup()
    {
        MachineManager.on_machine_changed_event += on_machine_changed_listener;
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
        // Each line subscribes to loot events here, so levels only advance after this call.
        PrizeLines.ForEach(x => x.on_setup());
    }

    public override void load()
    {
        // Base state is handled before the individual lines.
        base.load();
        PrizeLines.ForEach(x => x.load());    
    }

    public override void save()
    {
        base.save();
        PrizeLines.ForEach(x => x.save());
    }

    // Retrieves the current Prize Line associated with the provided Prize Line Type.
    public PrizeLine get_current_prize_line(PrizeLineType prize_line_type)
    {
        // Searches only the cache, so a machine change must have filled it first; returns null
        // when no line has the type.
        foreach(PrizeLine prize_line in CurrentPrizeLines)
        {
            if(prize_line.PrizeLineType == prize_line_type)
            {
                return prize_line;
            }
        }

        return null;
    }

    // Retrieves the Prize Line associated with the provided Prize Line Type and Machine Type.
    public PrizeLine get_prize_line(MachineType machine_type, PrizeLineType prize_line_type)
    {
        // Uses the cache when it holds this machine, otherwise scans every line.
        if(is_current(machine_type))
        {
            return get_current_prize_line(prize_line_type);
        }

        foreach(PrizeLine prize_line in PrizeLines)
        {
            if(prize_line.MachineType == machine_type && prize_line.PrizeLineType == prize_line_type)
            {
                return prize_line;
            }
        }

        return null;
    }

    // Retrieves all of the Prize Lines associated with given Machine Type.
    public List<PrizeLine> get_prize_lines(MachineType machine_type)
    {
        if(is_current(machine_type))
        {
            // For the current machine this returns the live cached list, which is cleared and
            // refilled on the next machine change; other machines get a new list.
            return CurrentPrizeLines;
        }

        List<PrizeLine> filtered_prize_lines = new List<PrizeLine>();
        foreach(PrizeLine prize_line in PrizeLines)
        {
            if(prize_line.MachineType == machine_type)
            {
                filtered_prize_lines.Add(prize_line);
            }
        }

        return filtered_prize_lines;
    }

    // Gets whether all of the Prize Lines of the provided Machine Type are completed
    public bool is_complete(MachineType machine_type)
    {
        // A machine with no lines counts as complete.
        foreach(PrizeLine prize_line in PrizeLines)
        {
            if(prize_line.MachineType == machine_type && !prize_line.IsMaxed)
            {
                return false;
            }
        }

        return true;
    }

    // Gets the total count each tier of all of the Prize Lines of the provided Machine Type
    public void get_prize_line_status(MachineType machine_type, out int completed, out int total_tiers)
    {
        completed = 0;
        total_tiers = 0;
        
        foreach(PrizeLine prize_line in PrizeLines)
        {
            if(prize_line.MachineType == machine_type)
            {
                completed += prize_line.Level;
                // Example: three lines at levels 2, 6 and 0 give completed 8 and total_tiers 18.
                total_tiers += PrizeLine.MAX_LEVEL;
            }
        }
    }
    #endregion

    #region Subscription Methods
    void populate_current_prize_lines(MachineType machine_type)
    {
        if(CurrentPrizeLines == null)
        {
            CurrentPrizeLines = new List<PrizeLine>();
        }

        // The list is created once and then cleared and refilled, so references returned earlier
        // see the new machine's lines.
        CurrentPrizeLines.Clear();
        foreach(PrizeLine prize_line in PrizeLines)
        {
            if(prize_line.MachineType == machine_type)
            {
                CurrentPrizeLines.Add(prize_line);
            }
        }
    }

    void on_machine_changed_listener(MachineType previous, MachineType current)
    {
        populate_current_prize_lines(current);
    }

    void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        foreach(PrizeLine current_prize_line in CurrentPrizeLines)
        {
            // Any unmaxed current line stops the check; an empty cache lets the event fire.
            if(!current_prize_line.IsMaxed)
            {
                return;
            }
        }

        if (on_all_current_prize_lines_complete_event != null)
        {
            on_all_current_prize_lines_complete_event();
        }
    }
    #endregion

    #region Helper Methods
    bool is_current(MachineType machine_type)
    {
        // The cache's machine is read from its first entry, so an empty cache never matches and
        // lookups fall back to scanning PrizeLines.
        return CurrentPrizeLines != null && CurrentPrizeLines.Count > 0 && CurrentPrizeLines[0].MachineType == machine_type;
    }
    #endregion

    #region Monobehaviour
    void Awake()
    {
        MonoBehaviourSingleton<PrizeLineManager>.Instance = this;
        // GetComponentsInChildren includes this object and skips inactive ones by default; the
        // list is built only here.
        PrizeLines = new List<PrizeLine>(GetComponentsInChildren<PrizeLine>());
    }
    #endregion
}
