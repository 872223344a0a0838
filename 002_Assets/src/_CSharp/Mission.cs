/*
 * Binds one objective, one reward and one assistance record into a mission that is either built
 * fresh from a generator or rebuilt from saved keys under a caller-supplied prefix. Both
 * constructors run on_setup, which hooks objective completion and sets up assistance, but only a
 * fresh mission raises the new-mission event. Objective completion is passed on once through the
 * static completion event, and rewards are applied only when consume_rewards is called.
 */
using System;
using UnityEngine;

public class Mission
{
    public enum Index { Mission00 }
    #region Properties
    public ObjectiveBase Objective { get; protected set; }
    public RewardBase Reward { get; protected set; }
    public MissionAssistance Assistance { get; protected set; }
    public string UniqueGeneratorID { get; private set; }
    public string IconName { get { return string.Empty; } }
    #endregion

    #region Events
    public static Action<Mission, bool> on_mission_complete_event;
    #endregion

    #region Public
    public Mission(ObjectiveBase objective, RewardBase reward, string mission_generator_id, MissionAssistance mission_assistance)
    {
        Objective = objective;
        Reward = reward;
        UniqueGeneratorID = mission_generator_id;
        Assistance = mission_assistance;

        // Setup runs before the new-mission event, so listeners receive a mission already wired to
        // its objective.
        on_setup();

        if (on_new_mission_started_event != null)
        {
            on_new_mission_started_event(this);
        }
    }

    public Mission(string save_key)
    {
        // Load must come before on_setup, which dereferences Objective and Assistance; a mission
        // rebuilt from a save does not raise the new-mission event.
        load(save_key);
        on_setup();
    }

    public void on_setup()
    {
        // An objective already complete at setup is not hooked, so a finished mission loaded from
        // a save does not report completion again.
        if (Objective.Progress < 1f)
        {
            Objective.on_objective_completed_event += on_objective_completed_listener;
        }

        Assistance.on_setup(Objective);
    }

    public void on_objective_completed_listener(bool force_skipped)
    {
        // Unsubscribing first means each subscription reports completion at most once.
        Objective.on_objective_completed_event -= on_objective_completed_listener;

        if (on_mission_complete_event != null)
        {
            on_mission_complete_event(this, force_skipped);
        }
    }

    public static Action<Mission> on_mission_rewards_consumed_event;
    public void consume_rewards()
    {
        Reward.activate();

        if (on_mission_rewards_consumed_event != null)
        {
            on_mission_rewards_consumed_event(this);
        }
    }

    public void save(string save_key)
    {
        // An empty ID is not written; load falls back to string.Empty, so it still round-trips.
        if (!string.IsNullOrEmpty(UniqueGeneratorID))
        {
            SaveSystem.set_string(get_mission_unique_generator_id_save_key(save_key), UniqueGeneratorID);
        }

        Objective.save(get_objectives_save_key_base(save_key));
        Reward.save(get_rewards_save_key_base(save_key));
        Assistance.save(get_assistance_save_key_base(save_key));
    }
    #endregion

    #region Private
    private void load(string save_key)
    {
        UniqueGeneratorID = SaveSystem.get_string(get_mission_unique_generator_id_save_key(save_key), string.Empty);

        Objective = LoadHelper.load_objective(get_objectives_save_key_base(save_key));
        Reward = LoadHelper.load_reward(get_rewards_save_key_base(save_key));
        Assistance = new MissionAssistance(get_assistance_save_key_base(save_key));
    }

    private static string get_objectives_save_key_base(string save_key_base)
    {
        // With a prefix of "Slot0::", objective keys start with "Slot0::Objective::"; save and
        // load share these helpers, so their keys match.
        return save_key_base + "Objective::";
    }

    private static string get_rewards_save_key_base(string save_key_base)
    {
        return save_key_base + "Reward::";
    }

    private static string get_assistance_save_key_base(string save_key_base)
    {
        return save_key_base + "Assistance::";
    }

    private static string get_mission_unique_generator_id_save_key(string save_key_base)
    {
        return save_key_base + "UniqueGeneratorID";
    }
    #endregion

    public static Action<Mission> on_new_mission_started_event = null;
}
