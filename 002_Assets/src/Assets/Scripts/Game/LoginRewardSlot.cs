/*
 * Holds one login reward slot: whether it has been claimed and the resource reward it grants. Both
 * values are stored under keys built from a prefix passed in by the caller, so several slots can
 * share one save store.
 */
using System;

/// <summary>
/// Slot class for login rewards.
/// </summary>
[Serializable]
public class LoginRewardSlot
{
    [UnityEngine.SerializeField]
    private RewardGeneratorResourceScaling m_reward_generator = null;

    // Generated reward is saved in its own save key
    public RewardResource Reward    { get; set; }

    // True if slot was already activated in
    public bool IsComplete          { get; set; }

    public void generate_reward()
    {
        // Generates with a count of 1 and keeps the result only if it is a RewardResource; any
        // other result leaves Reward null.
        Reward = m_reward_generator.generate(1) as RewardResource;
    }

    public RewardGeneratorResourceScaling RewardGenerator   { get { return m_reward_generator; } }

    public void save(string save_key_prefix)
    {
        SaveSystem.set_bool(get_is_complete_save_key(save_key_prefix), IsComplete);

        if (Reward != null)
        {
            Reward.save(get_reward_save_key(save_key_prefix));
        }
    }

    public void load(string save_key_prefix)
    {
        // When no completion flag has been saved, loading returns early, so IsComplete and Reward
        // keep their current values.
        if (!SaveSystem.has_key(get_is_complete_save_key(save_key_prefix), SaveKeyType.Other))
        {
            return;
        }

        IsComplete = SaveSystem.get_bool(get_is_complete_save_key(save_key_prefix), false);
        Reward = LoadHelper.load_reward(get_reward_save_key(save_key_prefix)) as RewardResource;
    }

    private string get_is_complete_save_key(string save_key_prefix)
    {
        return save_key_prefix + "IsComplete";
    }

    private string get_reward_save_key(string save_key_prefix)
    {
        return save_key_prefix + "Reward::";
    }
}
