/*
 * The runtime side of an instantiated machine. It holds the rope limit and bin transforms, caches
 * their XZ positions in Awake, and plays bin collection effects. Awake subscribes to the loot
 * acquired, level up, prize line complete and mission complete events, and OnDestroy removes the
 * same four. Normal loot plays the regular particle and sound. Rare loot, as judged by
 * MachineReference.is_rare, plays the rare effects, and so do level ups, completed lines and
 * completed missions. Subclasses extend it through on_awake, on_destroy and the two virtual effect
 * methods.
 */
using UnityEngine;

public class MachineLogic : MonoBehaviour
{
    [SerializeField] private Transform m_flyoff_origin;
    [SerializeField] private Transform m_rope_limit_bin;
    [SerializeField] private Transform m_rope_limit_far_upper_right;
    [SerializeField] private Transform m_rope_limit_near_lower_left;
    [SerializeField] private SpawnArea m_spawn_area;
    [SerializeField] private GameObject m_item_collected_fx;
    [SerializeField] private GameObject m_rare_item_collected_fx;

    private ParticleSystem m_item_collected_particle_system;
    private ParticleSystem m_rare_item_collected_particle_system;

    /// <summary>
    /// These XZ values are set once in Awake, with the bin center taken from the near lower left
    /// limit. Later moves of the transforms don't change them, while the Vector3 properties read
    /// positions live.
    /// </summary>
    private Vector2 m_acquisition_bin_center_xz = MathHelper.VECTOR2_ZERO;
    private Vector2 m_rope_limit_far_right_xz = MathHelper.VECTOR2_ZERO;
    private Vector2 m_rope_limit_bin_xz = MathHelper.VECTOR2_ZERO;

    public Machine MachineReference { get; set; }

    public Transform FlyoffOrigin { get { return m_flyoff_origin; } }

    public Vector2 AcquisitionBinCenterXZ { get { return m_acquisition_bin_center_xz; } }
    
    public Vector2 RopeLimitFarRightXZ { get { return m_rope_limit_far_right_xz; } }

    public Vector3 RopeLimitBin { get { return m_rope_limit_bin.position; } }
    public Vector2 RopeLimitBinXZ { get { return m_rope_limit_bin_xz; } }
    public Vector3 RopeLimitFarUpperRightPosition { get { return m_rope_limit_far_upper_right.position; } }
    public Vector3 RopeLimitNearLowerLeftPosition { get { return m_rope_limit_near_lower_left.position; } }

    public SpawnArea SpawnArea { get { return m_spawn_area; } }

    private ParticleSystem LootCollectedParticleSystem
    {
        get
        {
            // The effect is instantiated on first use and parented to this machine, so it is
            // destroyed along with it, and later calls reuse it.
            if (m_item_collected_particle_system == null)
            {
                GameObject fx_instance = Instantiate(m_item_collected_fx) as GameObject;
                fx_instance.transform.parent = transform;
                m_item_collected_particle_system = fx_instance.GetComponent<ParticleSystem>();
            }

            return m_item_collected_particle_system;
        }
    }

    private ParticleSystem RareLootCollectedParticleSystem
    {
        get
        {
            if (m_rare_item_collected_particle_system == null)
            {
                GameObject fx_instance = Instantiate(m_rare_item_collected_fx) as GameObject;
                fx_instance.transform.parent = transform;
                m_rare_item_collected_particle_system = fx_instance.GetComponent<ParticleSystem>();
            }

            return m_rare_item_collected_particle_system;
        }
    }

    public bool is_above_bin(Vector3 pos)
    {
        // Both x and z must be at or below the bin limit's. With the bin at x 1, z 2, the point
        // (0.5, _, 2) passes and (1.5, _, 0) fails.
        return pos.x <= RopeLimitBin.x && pos.z <= RopeLimitBin.z;
    }

    protected virtual void on_destroy() {}
    protected virtual void on_awake() {}

    protected virtual void activate_loot_effects()
    {
        if (LootCollectedParticleSystem != null)
        {
            LootCollectedParticleSystem.Play();
        }

        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.BinItemAcquired);
    }

    protected virtual void activate_rare_loot_effects()
    {
        if (RareLootCollectedParticleSystem != null)
        {
            RareLootCollectedParticleSystem.Play();
        }

        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.BinRareItemAcquired);
    }

    private void on_loot_acquired_listener(LootEventData loot_event_data)
    {
        // Prize wheel, mission reward and mystery reward acquisitions play no bin effects.
        if (loot_event_data.acquisition_type == AcquisitionType.PrizeWheel || loot_event_data.acquisition_type == AcquisitionType.MissionReward || loot_event_data.acquisition_type == AcquisitionType.MysteryReward)
        {
            return;
        }

        // MachineReference must be set before any loot event fires, as get_machine_logic does
        // after instantiating.
        if (MachineReference.is_rare(loot_event_data.loot))
        {
            activate_rare_loot_effects();
        }
        else
        {
            activate_loot_effects();
        }
    }

    private void on_level_increased_listener(int level)
    {
        // Level ups, prize line completion and mission completion all reuse the rare effect.
        activate_rare_loot_effects();
    }

    private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        activate_rare_loot_effects();
    }

    private void on_mission_complete_listener(Mission mission, bool force_skipped)
    {
        activate_rare_loot_effects();
    }

    private void OnDestroy()
    {
        // These events are static, so removing the handlers stops a destroyed machine from still
        // being called.
        LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
        Player.on_level_increased_event -= on_level_increased_listener;
        PrizeLine.on_prize_line_complete_event -= on_prize_line_complete_listener;
        Mission.on_mission_complete_event -= on_mission_complete_listener;

        on_destroy();
    }

    private void Awake()
    {
        m_acquisition_bin_center_xz = new Vector2(RopeLimitNearLowerLeftPosition.x, RopeLimitNearLowerLeftPosition.z);
        m_rope_limit_far_right_xz = new Vector2(m_rope_limit_far_upper_right.position.x, m_rope_limit_far_upper_right.position.z);
        m_rope_limit_bin_xz = new Vector2(m_rope_limit_bin.position.x, m_rope_limit_bin.position.z);

        // Awake runs inside Instantiate, before get_machine_logic sets MachineReference. That is
        // fine because the handlers read it only when events fire.
        LootBase.on_loot_acquired_event += on_loot_acquired_listener;
        Player.on_level_increased_event += on_level_increased_listener;
        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
        Mission.on_mission_complete_event += on_mission_complete_listener;

        // The subclass hook runs after the positions are cached and the events are subscribed.
        on_awake();
    }
}
