/*
 * Abstract reward that stores its type and generator id under keys made by appending fixed
 * suffixes to a caller-supplied prefix, so each reward needs its own prefix.
 */
using UnityEngine;

[System.Serializable]
// designed specifically to be used for easy saving and loading
public abstract class RewardBase
{
	private RewardType m_reward_type;

	public RewardBase() {}

    public RewardBase(RewardType reward_type, string reward_generator_id)
    {
        m_reward_type = reward_type;
        UniqueRewardGeneratorID = reward_generator_id;
    }

    public RewardBase(string save_key)
    {
        // Because load is virtual, a derived override runs here, before the derived constructor
        // body.
        load(save_key);
    }

    public string UniqueRewardGeneratorID { get; protected set; }

    public abstract void activate();

    #region Save System
    public virtual void save(string save_key)
    {
        // An id that is null or empty is not written, so it loads back as string.Empty.
        if (!string.IsNullOrEmpty(UniqueRewardGeneratorID))
        {
            SaveSystem.set_string(get_reward_id_save_key(save_key), UniqueRewardGeneratorID);
        }

        SaveSystem.set_enum(get_reward_type_save_key(save_key), m_reward_type);
    }

    protected virtual void load(string save_key)
    {
        UniqueRewardGeneratorID = SaveSystem.get_string(get_reward_id_save_key(save_key), string.Empty);

        // A missing type entry loads as RewardType.Resource.
        m_reward_type = SaveSystem.get_enum(get_reward_type_save_key(save_key), RewardType.Resource);
    }

    public static string get_reward_id_save_key(string save_key)
    {
        return save_key + "RewardID";
    }

    public static string get_reward_type_save_key(string save_key)
    {
        return save_key + "RewardType";
    }
    #endregion
}
