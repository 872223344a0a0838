using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for loot - a prize/prize capsule an agent could collect.
/// </summary>
[RequireComponent(typeof(LootUtility))]
public abstract class LootBase : MonoBehaviour, ISortable, IUtilityObject
{
    [SerializeField]
    private MachineType                     m_machine_type          = MachineType.Invalid;
    [SerializeField]
    private float                           m_bin_sound_delay        = 0.0f;
    [SerializeField]
    private string                          m_display_name          = "";
    [SerializeField]
    private string                          m_unique_id             = "";
    [SerializeField]
    private ResourceID                      m_resource_id           = null;
    [SerializeField]
    private List<RewardResourceBin>         m_bin_rewards           = new List<RewardResourceBin>();
    [SerializeField]
    private float                           m_difficulty            = 0.0f;
    // Used to sort items in the ui lists (trophies, loot, etc)
    [SerializeField]
    private int m_sort_weight                                       = 0;
    [SerializeField]
    private bool m_collect_instantly                                = false;
    [SerializeField, HideInInspector]
    private int m_tag_mask                                          = 0;

    ///<summary> Called when loot is aquired </summary>
    public static event Action<LootEventData> on_loot_acquired_event = null;

    private LootUtility          m_loot_utility                     = null;

    public abstract string IconName         { get; }

    /// <summary> ResourceID for this prize </summary>
    public ResourceID ResourceID            { get { return m_resource_id; } }
    
    public float Utility                    { get { return m_loot_utility.Value; } }

    public MachineType          MachineType { get { return m_machine_type; } }
    
    /// <summary> Unique Id to identify capsules by</summary>
    public string UniqueID                  { get { return m_unique_id; } }
    
    public float Difficulty                 { get { return m_difficulty; } }
    
    ///<summary> Used to help sort loot </summary>
    public int SortWeight                   { get { return m_sort_weight; } }
    
    public bool IsInstantCollection         { get { return m_collect_instantly; } }

    public int LootTagMask                  { get { return m_tag_mask; } }

    /// <summary> Name of prize shown to user. </summary>
    public virtual string DisplayName       { get { return m_display_name; } }

    /// <summary> Object name that defines this prize (not necessarily the item name shown to users). </summary>
    public string ObjectName                { get { return name; } }
    
    /// <summary> Rewards given when loot gets acquired </summary>
    public List<RewardResourceBin> BinRewards { get { return m_bin_rewards; } }

    public void on_setup()
    {
        check_asserts();
    }

    public bool has_tag(params LootTag[] tags)
    {
        for(int i = 0; i < tags.Length; ++i)
        {
            if ((LootTagMask & (int)tags[i]) != (int)tags[i])
            {
                return false;
            }
        }
        
        return true;
    }

    public void on_acquisition(AcquisitionType acquisition_type, Vector3? screen_position = null, Vector3? world_position = null, int grabs_elapsed = 0)
    {
        // Play bin sound
        MonoBehaviourSingleton<SoundManager>.Instance.play_loot_sound(this, acquisition_type, m_bin_sound_delay);

        List<RewardBase> rewards = activate_rewards(acquisition_type);
        
        // Notify of loot event
        if (on_loot_acquired_event != null)
        {
            on_loot_acquired_event(new LootEventData()
            {
                loot = this,
                rewards = rewards,
                acquisition_type = acquisition_type,
                screen_position = screen_position,
                world_position = world_position,
                grabs_elapsed = grabs_elapsed,
            });
        }
    }

    protected virtual List<RewardBase> activate_rewards(AcquisitionType acquisition_type)
    {
        List<RewardBase> rewards = new List<RewardBase>();

        // Prize rewards will be activated elswhere
        if (acquisition_type != AcquisitionType.PrizeWheel && acquisition_type != AcquisitionType.MissionReward)
        {
            foreach (RewardResourceBin reward in BinRewards)
            {
                reward.activate();
                rewards.Add(reward);
            }
        }

        return rewards;
    }

    protected virtual void check_asserts()
    { }

    protected virtual void Awake()
    {
        m_loot_utility = GetComponent<LootUtility>();
        m_loot_utility.setup(this);
    }
}
