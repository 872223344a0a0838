/*
 * Holds one machine's type, display data, unlock level, rare threshold and default world objects.
 * Unlocked combines a debug-only flag, a non-zero resource ID and the player's level.
 * get_machine_logic instantiates the machine's prefab and links its MachineLogic back to this
 * object. Save keys are built from the type, and check_default_save_data writes the default world
 * objects once per type.
 */
using UnityEngine;

public class Machine : MonoBehaviour, ISortable, IScrollViewData
{
    [SerializeField] private MachineType m_type;
    [SerializeField] private ResourceID m_machine_resource_id;
    [SerializeField] private string m_icon_name;
    [SerializeField] private string m_display_name;
    [SerializeField] private int m_unlock_level;
    [SerializeField] private LootPrizeRarity m_rare_prize_minimum;
    [SerializeField] private WorldObjectSaveData[] m_default_world_object_data;
    [SerializeField] private bool m_debug_only;

    public MachineType MachineType { get { return m_type; } }

    public string DisplayName { get { return m_display_name; } }

    public string IconName { get { return m_icon_name; } }

    public int SortWeight { get { return UnlockLevel; } }

    public string ObjectName { get { return name; } }

	public int UnlockLevel
	{
		get
        {
            return m_unlock_level;
        }

        set
        {
            m_unlock_level = value;
        }
	}

	public bool Unlocked
	{
        get
        {
            // Outside debug builds, a debug-only machine stays locked whatever the level.
            if (m_debug_only && !Debug.isDebugBuild)
            {
                return false;
            }

            // A missing resource ID, or one whose ID is 0, keeps the machine locked.
            if (m_machine_resource_id == null || m_machine_resource_id.ID == 0)
            {
                return false;
            }

            // An unlock level of 5 unlocks for players at level 5 or higher.
            return UnlockLevel <= MonoBehaviourSingleton<Player>.Instance.Level;
        }
	}

    public PlayerResourceChangeData GrabAttemptCost
    {
        get
        {
            int amount = 0;
            // The amount comes from the ABVariables entry for the type, and a type with no case
            // here costs 0.
            switch (MachineType)
            {
                case MachineType.Arcade: amount = ABVariables.MACHINE_ARCADE_COST.Value; break;
                case MachineType.Boardwalk: amount = ABVariables.MACHINE_BOARDWALK_COST.Value; break;
                case MachineType.DeepSea: amount = ABVariables.MACHINE_DEEP_SEA_COST.Value; break;
                case MachineType.LostRuins: amount = ABVariables.MACHINE_LOST_RUINS_COST.Value; break;
                case MachineType.FantasyLand: amount = ABVariables.MACHINE_FANTASY_LAND_COST.Value; break;
                case MachineType.StarryNile: amount = ABVariables.MACHINE_STARRY_NILE_COST.Value; break;
            }

            return new PlayerResourceChangeData(PlayerResourceType.CurrencyLimited, amount);
        }
    }

    public WorldObjectSaveData[] DefaultWorldObjectData { get { return m_default_world_object_data; } }

    public static string get_save_key_base(MachineType type)
    {
        // Keys use the enum's integer value, so type 2 gives "Machine[2]::".
        return "Machine[" + ((int)type).ToString() + "]::";
    }

    public bool is_rare(LootBase loot)
    {
        if (loot == null)
        {
            return false;
        }

        // A prize is rare at or above this machine's minimum rarity, compared in enum order.
        LootPrize loot_prize = loot as LootPrize;
        if (loot_prize != null)
        {
            return loot_prize.Rarity >= m_rare_prize_minimum;
        }

        // Other loot is rare only as a claw capsule (presets included) or a mystery reward
        // capsule.
        return loot is LootCapsuleClaw || loot is LootCapsuleMysteryReward;
    }

    public MachineLogic get_machine_logic()
    {
        GameObject machine_prefab = ResourceManager.load_prefab(m_machine_resource_id);
        if (machine_prefab == null)
        {
            return null;
        }

        // Each call creates a new instance and links it to this Machine before returning it.
        GameObject machine_object = Object.Instantiate(machine_prefab) as GameObject;
        MachineLogic logic = machine_object.GetComponent<MachineLogic>();
        logic.MachineReference = this;

        return logic;
    }

    public void check_default_save_data()
    {
        string save_key = get_loaded_default_data_save_key(MachineType);
        // The flag limits the defaults to one save per machine type, and later calls leave the
        // stored objects untouched.
        if (!SaveSystem.get_bool(save_key))
        {
            MonoBehaviourSingleton<WorldObjectFactory>.Instance.save_spawned_objects(MachineType, m_default_world_object_data);
            SaveSystem.set_bool(save_key, true);
        }
    }

    private string get_loaded_default_data_save_key(MachineType type)
    {
        return get_save_key_base(type) + "LoadedDefaults";
    }

    private void Awake()
    {}
}
