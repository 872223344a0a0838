/*
 * Keeps a fixed list of mission slots, each unlocked at a player level. It fills empty unlocked
 * slots from linear generators first and falls back to the repeatable generators. on_setup must
 * run before load, because load and every refresh use the generator lists it builds. Slots are
 * refilled when rewards are consumed, when the player levels up and when loot arrives. Save writes
 * only missions in unlocked slots, under compacted indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MissionSlot
{
    public bool Viewed { get; set; }
    public Mission Mission
    {
        get { return m_mission; }
        // Assigning a mission, null included, marks the slot as not viewed.
        set { m_mission = value; Viewed = false; }
    }

    public int UnlockLevel { get { return m_unlock_level; } }
    public bool IsUnlocked { get { return MonoBehaviourSingleton<Player>.Instance.Level >= UnlockLevel; } }

    [SerializeField]
    int m_unlock_level;
    Mission m_mission;
}

public class MissionManager : MonoBehaviourSingleton<MissionManager>
{
    public List<LinearMissionGenerator> LinearMissionGenerators { get; private set; }
    public RepeatableMissionGenerator PriorityRepeatableMissionGenerator { get; private set; }
    public RepeatableMissionGenerator RepeatableMissionGenerator { get; private set; }
    public List<MissionSlot> Slots { get { return m_slots; } }
    /// <summary>
    /// The system stays locked until the player reaches the lowest slot unlock level. With slot
    /// levels 3 and 5, a level 2 player is locked and a level 3 player is not.
    /// </summary>
    public bool SystemLocked { get { return SystemUnlockLevel > MonoBehaviourSingleton<Player>.Instance.Level; } }
    public int SystemUnlockLevel
    {
        get
        {
            // With no slots the minimum stays int.MaxValue, which keeps the system locked.
            int min_unlock_level = int.MaxValue;
            foreach(MissionSlot slot in Slots)
            {
                min_unlock_level = Mathf.Min(min_unlock_level, slot.UnlockLevel);
            }
            return min_unlock_level;
        }
    }

    [SerializeField]
    List<MissionSlot> m_slots;
    [SerializeField]
    RepeatableMissionGenerator m_priority_repeatable_mission_generator;
    [SerializeField]
    RepeatableMissionGenerator m_repeatable_mission_generator;

    const string MISSION_COUNT_SAVE_KEY = "Mission::Count";
    const string HAD_FIRST_COOLDOWN_SAVE_KEY = "MissionManager::HadFirstCooldown";

    bool m_had_first_cooldown;

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_skip_linear_missions()
    {
        LinearMissionGenerators.ForEach(x =>
        {
        });
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_reset_linear_missions()
    {
        LinearMissionGenerators.ForEach(x =>
        {
        });
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_reset_repeatable_missions()
    {
    }

    public void on_setup()
    {
        // Each linear generator is set up before the repeatable ones; they all subscribe to
        // mission completion in their own on_setup.
        LinearMissionGenerators = new List<LinearMissionGenerator>(GetComponentsInChildren<LinearMissionGenerator>());
        LinearMissionGenerators.ForEach(x =>
        {
            x.on_setup();
        });

        // Takes the RepeatableMissionGenerator component found on the object of the serialized
        // reference.
        PriorityRepeatableMissionGenerator = m_priority_repeatable_mission_generator.GetComponent<RepeatableMissionGenerator>();
        PriorityRepeatableMissionGenerator.on_setup();

        RepeatableMissionGenerator = m_repeatable_mission_generator.GetComponent<RepeatableMissionGenerator>();
        RepeatableMissionGenerator.on_setup();

        Mission.on_mission_rewards_consumed_event += on_mission_rewards_consumed_listener;
        Player.on_level_increased_event += on_player_level_increased_listener;
        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
    }

    public void load()
    {
        // Clamped to the slot count, so a saved count of 5 with 3 slots loads 3 missions.
        int num_missions = Mathf.Clamp(SaveSystem.get_int(MISSION_COUNT_SAVE_KEY, 0), 0, Slots.Count);
        for(int i = 0; i < Slots.Count; ++i)
        {
            // Saved missions fill slots from index 0 upward in saved order, whatever positions
            // they held before saving.
            if(i < num_missions)
            {
                Mission mission = new Mission(get_mission_save_key_base(i));
                if(mission != null)
                {
                    Slots[i].Mission = mission;
                }
            }

            // Read after the mission is assigned, because the Mission setter clears Viewed and
            // would overwrite the loaded flag. Viewed keys use the raw slot index.
            Slots[i].Viewed = SaveSystem.get_bool(get_viewed_save_key(i), false);
        }

        m_had_first_cooldown = SaveSystem.get_bool(HAD_FIRST_COOLDOWN_SAVE_KEY, false);

        // On the first session no refresh is scheduled here; slots fill later through level-up,
        // loot or reward events.
        if(!Main.IsFirstSession)
        {
            this.wait_to_call(refresh_mission_slots, 0.0f);
        }

        // Generators' on_load runs after the slots are restored.
        LinearMissionGenerators.ForEach(x =>
        {
            x.on_load();
        });
        PriorityRepeatableMissionGenerator.on_load();
        RepeatableMissionGenerator.on_load();
    }

    public void save()
    {
        // Counts only missions that are saved, so the indices stay contiguous. For example, with
        // slot 0 empty and slot 1 holding a mission, that mission is saved as Mission[00]::.
        int num_missions = 0;
        for(int i = 0; i < Slots.Count; ++i)
        {
            // Locked slots are skipped entirely: neither their mission nor their Viewed flag is
            // written.
            if(!Slots[i].IsUnlocked)
            {
                continue;
            }

            if(Slots[i].Mission != null)
            {
                Slots[i].Mission.save(get_mission_save_key_base(num_missions));
                num_missions++;
            }
            SaveSystem.set_bool(get_viewed_save_key(i), Slots[i].Viewed);
        }

        SaveSystem.set_int(MISSION_COUNT_SAVE_KEY, num_missions);

        SaveSystem.set_bool(HAD_FIRST_COOLDOWN_SAVE_KEY, m_had_first_cooldown);
    }

    /// <summary>
    /// True when any slot holds a mission from the given generator, which stops one linear
    /// generator from filling two slots.
    /// </summary>
    bool is_in_progress(string mission_generator_id)
    {
        return Slots.FirstOrDefault(x => x.Mission != null && x.Mission.UniqueGeneratorID == mission_generator_id) != null;
    }

    void refresh_mission_slots()
    {
        if(SystemLocked)
        {
            return;
        }

        // Fills each unlocked empty slot in order, trying a linear mission first and a repeatable
        // one second. Missions placed earlier in this loop count for the later slots.
        foreach(MissionSlot mission_slot in Slots)
        {
            if(!mission_slot.IsUnlocked || mission_slot.Mission != null)
                continue;

            bool linear_mission_started = start_next_linear_mission(mission_slot);
            if(linear_mission_started)
                continue;

            start_next_repeatable_mission(mission_slot);
        }
    }

    bool start_next_linear_mission(MissionSlot slot)
    {
        // Candidates must be active and must not already have a mission in any slot.
        System.Predicate<LinearMissionGenerator> predicate = x => x.IsGeneratorActive && !is_in_progress(x.UniqueGeneratorID);
        List<LinearMissionGenerator> potential_generators = LinearMissionGenerators.FindAll(predicate);
        if(potential_generators.Count <= 0)
        {
            return false;
        }

        // A lower Priority value wins. With priorities 3, 1 and 1, one of the two generators at 1
        // is picked at random.
        int target_priority = int.MaxValue;
        foreach(LinearMissionGenerator linear_mission_generator in potential_generators)
        {
            if(linear_mission_generator.Priority < target_priority)
            {
                target_priority = linear_mission_generator.Priority;
            }
        }

        LinearMissionGenerator target_mission_generator = potential_generators.FindAll(x => x.Priority == target_priority).get_random_entry();
        if(target_mission_generator == null)
        {
            return false;
        }

        // A null mission leaves the slot empty for the repeatable fallback.
        Mission mission = target_mission_generator.generate_mission();
        if(mission == null)
        {
            return false;
        }

        slot.Mission = mission;
        return true;
    }

    void start_next_repeatable_mission(MissionSlot slot)
    {
        // Every mission in an unlocked slot goes into the ignore list, so repeatable generators
        // avoid objectives that clash with missions already in play.
        List<Mission> ignore_list = new List<Mission>(Slots.FindAll(x => x.IsUnlocked && x.Mission != null).Select(x => x.Mission));

        // The priority generator is tried first; the regular generator is used only when it
        // produces nothing.
        Mission priority_mission = PriorityRepeatableMissionGenerator.generate_mission(ignore_list);
        if(priority_mission == null)
        {
            priority_mission = RepeatableMissionGenerator.generate_mission(ignore_list);
            if(priority_mission == null)
            {
                return;
            }
        }

        slot.Mission = priority_mission;
    }

    void on_mission_rewards_consumed_listener(Mission mission)
    {
        // Missions are matched by reference; a mission that sits in no slot is ignored.
        MissionSlot mission_slot = Slots.FirstOrDefault(x => x.Mission == mission);
        if(mission_slot == null)
        {
            return;
        }

        // Clearing the slot first lets the scheduled refresh treat it as empty.
        mission_slot.Mission = null;
        this.wait_to_call(refresh_mission_slots, 0.0f);
    }

    void on_player_level_increased_listener(int level)
    {
        refresh_mission_slots();
    }

    void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        // Loot from the prize wheel or from mission rewards does not refill the slots.
        if(loot_event_data.acquisition_type == AcquisitionType.PrizeWheel || loot_event_data.acquisition_type == AcquisitionType.MissionReward)
        {
            // ignore these acquisitions
            return;
        }

        refresh_mission_slots();
    }

    string get_mission_save_key_base(int index)
    {
        // Two-digit index, so index 3 gives Mission[03]::.
        return "Mission[" + index.ToString("00") + "]::";
    }

    string get_viewed_save_key(int index)
    {
        // Unpadded index, so slot 3 gives MissionSlot[3]::Viewed.
        return "MissionSlot[" + index.ToString() + "]::Viewed";
    }

    void Awake()
    {
        // Registers this component as the singleton instance as soon as it is created.
        Instance = this;
    }
}
