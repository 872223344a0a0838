/*
 * Loot capsule that, when activated, picks a single reward from the reward generators on its child
 * components and lets the player claim it or decline it. Each generator loads its state under the
 * capsule's UniqueID. It then makes up to 100 random draws and keeps the first reward allowed.
 * Claiming activates that reward, then updates and saves every generator. A persistent counter
 * goes up on a decline and down on a successful claim.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootCapsuleMysteryReward : LootCapsule
{
    private const string NUM_DECLINE_VIDEO_SAVE_KEY = "RewardMystery::NumDeclineVideo";
    private const int NUM_GENERATION_ATTEMPTS = 100;

    private readonly List<RewardGeneratorBase> m_generators = new List<RewardGeneratorBase>();
    private readonly List<RewardBase> m_rewards = new List<RewardBase>();

    public static int NumDeclineVideo { get { return SaveSystem.get_int(NUM_DECLINE_VIDEO_SAVE_KEY); } }

    public override CapsuleType CapsuleType { get { return global::CapsuleType.MysteryReward; } }

    /// <summary>
    /// Null entries are removed every time the list is read.
    /// </summary>
    public List<RewardBase> Rewards { get { m_rewards.RemoveAll(x => x == null); return m_rewards; } }

    public override string ToString()
    {
        return string.Format("{0} ({1})", UniqueID, DisplayName);
    }

    public void decline()
    {
        adjust_num_decline_video(1);
    }

    public void claim(RewardBase reward)
    {
        int index = m_rewards.IndexOf(reward);
        if (index >= 0)
        {
            m_rewards[index].activate();

            for (int i = 0, imax = m_generators.Count; i < imax; ++i)
            {
                // m_rewards and m_generators are filled together, so generator i produced reward
                // i. Only the claimed reward's generator gets true.
                m_generators[i].slide_utility(i == index);
                m_generators[i].save(UniqueID);
            }
        }

        // A reward not in the list counts as a decline (+1). A found reward lowers the count by
        // one.
        adjust_num_decline_video(index >= 0 ? -1 : 1);
    }

    protected override List<RewardBase> activate_rewards(AcquisitionType acquisition_type)
    {
        m_rewards.Clear();
        m_generators.Clear();

        add_reward();

        return base.activate_rewards(acquisition_type);
    }

    private void add_reward()
    {
        List<RewardGeneratorBase> generators = new List<RewardGeneratorBase>();

        RewardGeneratorBaseComponent[] candidates = GetComponentsInChildren<RewardGeneratorBaseComponent>();
        foreach (RewardGeneratorBaseComponent candidate in candidates)
        {
            if (candidate is IMysteryRewardSource)
            {
                ((IMysteryRewardSource)candidate).apply_mystery_reward_source_type();
            }

            candidate.Generator.load(UniqueID);
            generators.Add(candidate.Generator);
        }

        // A null pick ends generation. A draw that gives a Claw or Boost capsule while that
        // capsule type is locked is skipped. After 100 skipped draws, no reward is added.
        for (int i = 0; i < NUM_GENERATION_ATTEMPTS; ++i)
        {
            RewardGeneratorBase generator = generators.get_random_object();
            if (generator == null)
            {
                return;
            }

            RewardBase reward = generator.generate();

            RewardLoot reward_loot = reward as RewardLoot;
            if (reward_loot != null)
            {
                LootBase reward_loot_loot = GameHelperPC2.get_loot(reward_loot.LootID);
                if (reward_loot_loot is LootCapsuleClaw && !MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Claw))
                {
                    continue;
                }

                if (reward_loot_loot is LootCapsuleBoost && !MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Boost))
                {
                    continue;
                }
            }

            // The lists were cleared in activate_rewards, so the first draw that gets here is kept
            // along with its generator.
            if (m_rewards.Find(x => x.GetType() == reward.GetType()) == null)
            {
                m_rewards.Add(reward);
                m_generators.Add(generator);
                return;
            }
        }
    }

    private void adjust_num_decline_video(int delta)
    {
        // The value is clamped at zero. For example, 0 + -1 saves 0.
        SaveSystem.set_int(NUM_DECLINE_VIDEO_SAVE_KEY, Mathf.Max(0, NumDeclineVideo + delta));
    }
}
