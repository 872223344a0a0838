/*
 * Base component for a mission source. on_setup collects the objective and reward generators
 * exposed by child components and starts listening for completed missions. Completions that carry
 * this generator's UniqueGeneratorID raise a persisted count and record the projected network
 * date, both stored under keys built from that ID. ObjectiveGenerators and RewardGenerators stay
 * null until on_setup runs, so the debug cooldown reset depends on it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class MissionGenerator : MonoBehaviour
{
    [SerializeField]
    string m_unique_generator_id;

    public List<ObjectiveGeneratorBase> ObjectiveGenerators { get; private set; }
    public List<RewardGeneratorBase> RewardGenerators { get; private set; }

    public string UniqueGeneratorID { get { return m_unique_generator_id; } }

    public int NumMissionsCompleted
    {
        // Read straight from the save system on every access. For an ID such as Daily, the key is
        // Mission[Daily]::Completed.
        get { return SaveSystem.get_int(get_num_mission_completed_save_key(), 0); }
        private set { SaveSystem.set_int(get_num_mission_completed_save_key(), value); }
    }

    public System.DateTime LastMissionCompleteDate
    {
        get { return SaveSystem.get_date(get_last_mission_complete_date_save_key(), System.DateTime.MinValue); }
        private set { SaveSystem.set_date(get_last_mission_complete_date_save_key(), value); }
    }

    public abstract bool IsGeneratorActive { get; }

    /// <summary>
    /// Calls to these debug methods are dropped at compile time unless the DEBUG or UNITY_EDITOR
    /// symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_skip()
    {
        NumMissionsCompleted = 1;
        // Uses the projected network date rather than the device clock, matching the completion
        // listener.
        LastMissionCompleteDate = NetworkTime.ProjectedDate;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_reset_completion_data()
    {
        NumMissionsCompleted = 0;
        LastMissionCompleteDate = System.DateTime.MinValue;
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_reset_cooldowns()
    {
        ObjectiveGenerators.ForEach(x =>
        {
            // Clears only the completion dates; CooldownCounter values are left as they are.
            x.LastCompleteDate = System.DateTime.MinValue;
        });
    }

    void on_mission_complete_listener(Mission mission, bool force_skipped)
    {
        // Every generator receives every completion event, so each one filters on its own ID.
        if(mission.UniqueGeneratorID != UniqueGeneratorID)
        {
            return;
        }

        NumMissionsCompleted++;
        // Stored as the network-projected date at the moment of completion.
        LastMissionCompleteDate = NetworkTime.ProjectedDate;
    }

    string get_num_mission_completed_save_key()
    {
        return "Mission[" + UniqueGeneratorID + "]::Completed";
    }

    string get_last_mission_complete_date_save_key()
    {
        return "Mission[" + UniqueGeneratorID + "]::CompleteDate";
    }

    /// <summary>
    /// Hook for subclasses. MissionManager calls it after loading the slots.
    /// </summary>
    public virtual void on_load()
    {

    }

    public virtual void on_setup()
    {
        // Includes inactive children only if GetComponentsInChildren is asked to, so generators on
        // disabled children are not collected here.
        ObjectiveGenerators = new List<ObjectiveGeneratorBase>(GetComponentsInChildren<ObjectiveGeneratorBaseComponent>().Select(x => x.Generator));

        RewardGeneratorBaseComponent[] reward_components = GetComponentsInChildren<RewardGeneratorBaseComponent>();
        RewardGenerators = new List<RewardGeneratorBase>(reward_components.Select(x => x.Generator));
        // Reward components that also implement IMissionSource get a chance to tag their mission
        // source type.
        for(int i = 0; i < reward_components.Length; ++i)
        {
            IMissionSource source = reward_components[i] as IMissionSource;
            if(source != null)
            {
                source.apply_mission_source_type();
            }
        }

        Mission.on_mission_complete_event += on_mission_complete_listener;
    }
}
