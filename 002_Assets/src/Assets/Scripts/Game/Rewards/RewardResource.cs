/*
 * Adds an amount of one player resource, tagged with a source, through the player resource
 * manager. The change data saves itself under the raw save key, while the source is stored under a
 * suffixed key. Loading rebuilds the change data from that same key. The three-argument
 * constructor forwards RewardType.Resource, and the four-argument one lets a caller pick another
 * reward type.
 */
using UnityEngine;

public class RewardResource : RewardBase
{
    [SerializeField] private PlayerResourceChangeData m_reward_data;

    protected virtual PlayerResourceSource Source { get; private set; }
    /// <summary>
    /// Because activate reads this property instead of the stored change amount, an override here
    /// changes what is actually granted.
    /// </summary>
    public virtual int Amount { get { return m_reward_data.ChangeAmount; } }

    public PlayerResourceType ResourceType { get { return m_reward_data.ResourceType; } }
    
    public RewardResource(string save_key)
        : base(save_key)
    {
        load(save_key);
    }

    public RewardResource(string reward_generator_id, PlayerResourceSource source, PlayerResourceChangeData data)
        : this(RewardType.Resource, reward_generator_id, source, data)
    {
    }

    public RewardResource(RewardType reward_type, string reward_generator_id, PlayerResourceSource source, PlayerResourceChangeData data)
        : base(reward_type, reward_generator_id)
    {
        Source = source;
        m_reward_data = data;
    }

    public override void activate()
    {
        // Null change data skips the grant with no error.
        if (m_reward_data != null)
        {
            MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(
                m_reward_data.ResourceType, 
                Amount, 
                Source);
        }
    }

    public override void save(string save_key)
    {
        base.save(save_key);

        // The change data writes under the unsuffixed key, so the reward type saved by the base
        // and the suffixed source key share that prefix with it.
        m_reward_data.save(save_key);
        SaveSystem.set_enum(get_player_resource_source_save_key(save_key), Source);
    }

    protected override void load(string save_key)
    {
        base.load(save_key);

        m_reward_data = new PlayerResourceChangeData(save_key);
        // A source that was never saved loads as PlayerResourceSource.Invalid.
        Source = SaveSystem.get_enum(get_player_resource_source_save_key(save_key), PlayerResourceSource.Invalid);
    }

    private string get_player_resource_source_save_key(string save_key)
    {
        return save_key + "PlayerResourceSource";
    }
}
