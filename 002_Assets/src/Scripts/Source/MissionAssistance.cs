/*
 * Helps the player with a loot objective by counting grab attempts and spawning a matching prize
 * or capsule once the count reaches a threshold. Counters live in MissionAssistanceData, passed in
 * or loaded from a save key. on_setup must run before anything else, because it binds the
 * objective and subscribes to the grab and progress events. Any objective progress resets the
 * count. Listening stops after SpawnMax spawns or when the objective completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MissionAssistance
{
    MissionAssistanceData m_data;
    ObjectiveBase m_objective_base;
    ILootObjective m_loot_objective;

    public MissionAssistance(MissionAssistanceData data)
    {
        m_data = data;
    }

    /// <summary>
    /// Rebuilds the counters from saved data; the objective still has to be bound through on_setup.
    /// </summary>
    public MissionAssistance(string save_key)
    {
        load(save_key);
    }

    /// <summary>
    /// Subscribes only for loot objectives that still have spawns left. For example, SpawnCount 2
    /// with SpawnMax 2 subscribes nothing, and so does freshly zeroed data, where 0 &lt; 0 fails.
    /// </summary>
    public void on_setup(ObjectiveBase objective)
    {
        m_objective_base = objective;
        m_loot_objective = m_objective_base as ILootObjective;

        if(m_loot_objective == null)
        {
            return;
        }

        if(m_data.SpawnCount < m_data.SpawnMax)
        {
            ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
            Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
        }
    }

    public void save(string save_key)
    {
        m_data.save(save_key);
    }

    void load(string save_key)
    {
        m_data = new MissionAssistanceData();
        m_data.load(save_key);
    }

    /// <summary>
    /// The delta accumulates across calls. With a threshold of 5, a count of 3 plus a delta of 2
    /// reaches 5 and triggers a spawn attempt.
    /// </summary>
    void increment_grab_count(int delta)
    {
        m_data.GrabCount += delta;
        if(m_data.GrabCount < m_data.GrabThreshold)
        {
            return;
        }

        List<LootBase> target_loot_list = new List<LootBase>(MonoBehaviourSingleton<PrizeManager>.Instance.get_current_prizes().FindAll(x => m_loot_objective.is_target(x)).Select(x => x as LootBase));
        // Capsules with zero Utility are skipped; prizes are filtered only by the objective's
        // target test.
        target_loot_list.AddRange(MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules().FindAll(x => x.Utility != 0f && m_loot_objective.is_target(x)).Select(x => x as LootBase));

        if(target_loot_list.Count == 0)
        {
            Debug.LogWarning("Unable to select target loot for assistance, Objective: " + StringDefinitions.build_description(m_objective_base));
            return;
        }

        LootBase generated_loot = target_loot_list.get_random_entry();

        // Returning here leaves GrabCount at or above the threshold, so the next grab event
        // retries right away with a new random pick.
        if(MonoBehaviourSingleton<WorldObjectFactory>.Instance.is_loot_queued(generated_loot))
        {
            return;
        }

        MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(generated_loot, SpawnSource.MissionAssistance, false);

        // The count resets only after a real spawn, and each spawn uses up one of SpawnMax.
        m_data.GrabCount = 0;
        m_data.SpawnCount++;
        if(m_data.SpawnCount >= m_data.SpawnMax)
        {
            ObjectiveBase.on_objective_progress_change_event -= on_objective_progress_change_listener;
            Statistics.on_grab_attempts_changed_event -= on_grab_attempts_changed_listener;
        }
    }

    void on_objective_progress_change_listener(ObjectiveBase objective)
    {
        if(objective != m_objective_base)
        {
            return;
        }

        // Any progress on the bound objective restarts the grab count, so help comes only after a
        // streak of grabs without progress.
        m_data.GrabCount = 0;

        // Exact comparison: listening stops only when Progress equals 1 exactly.
        if(m_objective_base.Progress == 1f)
        {
            ObjectiveBase.on_objective_progress_change_event -= on_objective_progress_change_listener;
            Statistics.on_grab_attempts_changed_event -= on_grab_attempts_changed_listener;
        }
    }

    void on_grab_attempts_changed_listener(int delta)
    {
        increment_grab_count(delta);
    }
}
