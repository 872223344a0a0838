/*
 * Spawns a level-scaled number of uncommon items on activation. Before spawning, update_lists
 * rebuilds the buckets from the current prizes, sorted by star rarity, and from current
 * non-resource capsules, sorted as boost or claw. Each spawn then picks a bucket through the
 * weighted helper and a random entry from that bucket, and asks the WorldObjectFactory to spawn it
 * as a claw bonus.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerSpawnUncommonLoot : PowerBase
{
    [SerializeField] private int m_num_spawns_base_amount;
    [SerializeField] private int m_num_spawns_rolls;
    [SerializeField] private float m_num_spawns_roll_base_chance;
    [SerializeField] private float m_num_spawns_roll_chance_per_level;

    /// <summary>
    /// Configured buckets; update_lists clears and refills their loot lists on every activation, so
    /// inspector-set entries do not survive it.
    /// </summary>
    [SerializeField] List<UncommonLootBucket> m_uncommon_loot_buckets;

    private enum UncommonLootType
    {
        PrizeThreeStar,
        PrizeFourStar,
        PrizeFiveStar,
        CapsuleBoost,
        CapsuleClaw
    }

    /// <summary>
    /// A weighted category holding the loot currently eligible for one UncommonLootType.
    /// </summary>
    [System.Serializable]
    private class UncommonLootBucket : IWeightedObject
    {
        [SerializeField] private UncommonLootType m_uncommon_bucket_type;
        [SerializeField] private List<LootBase> m_loot_list;
        [SerializeField] private int m_weight;

        /////

        public UncommonLootType UncommonLootType
        {
            get { return m_uncommon_bucket_type; }
        }

        public List<LootBase> LootList
        {
            get { return m_loot_list; }
        }

        public int Weight
        {
            // A null or empty list reports weight 0 in place of the configured weight.
            get { return ((LootList == null || LootList.Count == 0) ? 0 : m_weight); }
        }
    }


    ///// 

    public override PowerType PowerType
    {
        get { return PowerType.SpawnUncommonLoot; }
    }

    public override void on_setup()
    {
        base.on_setup();
    }

    public override void activate(PowerActivationType type, int level)
    {
        base.activate(type, level);

        // Updates the uncommon loot buckets
        update_lists();

        // Spawn uncommon loot
        int num_spawns = get_num_spawns(level);
        // Runs after update_lists, so every pick draws from the prizes and capsules available at
        // this activation.
        for (int i = 0; i < num_spawns; ++i)
        {
            // Pick a category
            UncommonLootBucket bucket = WeightedObjectHelper.get_random_object<UncommonLootBucket>(m_uncommon_loot_buckets);

            // Pick a loot item
            LootBase lootitem = UtilityHelper.get_random_object<LootBase>(bucket.LootList);

            // Spawn uncommon loot
            MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(lootitem, SpawnSource.ClawBonus, true);
        }
    }

    /// <summary>
    /// Example: base 1, two rolls, base chance 0.2, 0.1 per level and level 3 give a 0.5 chance per
    /// roll, so 1 to 3 spawns.
    /// </summary>
    private int get_num_spawns(int level)
    {
        int num_spawns = m_num_spawns_base_amount;
        for (int i = 0; i < m_num_spawns_rolls; i++)
        {
            if (GameHelper.chance_check(m_num_spawns_roll_base_chance + m_num_spawns_roll_chance_per_level * level))
            {
                num_spawns++;
            }
        }
        return num_spawns;
    }

    /// <summary>
    /// Clears every bucket, then refills them. If a bucket type is listed twice, only the first
    /// match found by FirstOrDefault receives items. Prizes of other rarities and capsules of
    /// neither subtype are skipped.
    /// </summary>
    public void update_lists()
    {
        // Clear lists
        m_uncommon_loot_buckets.ForEach(x => x.LootList.Clear());

        // Iterate over deck prizes (which are LootPrize)
        List<LootPrize> prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_current_prizes();
        foreach (LootPrize prize in prizes)
        {
            // Identify bucket
            UncommonLootBucket bucket = null;
            if (prize.Rarity == LootPrizeRarity.Three)
            {
                bucket = m_uncommon_loot_buckets.FirstOrDefault(x => x.UncommonLootType == UncommonLootType.PrizeThreeStar);
            }
            else if (prize.Rarity == LootPrizeRarity.Four)
            {
                bucket = m_uncommon_loot_buckets.FirstOrDefault(x => x.UncommonLootType == UncommonLootType.PrizeFourStar);
            }
            else if (prize.Rarity == LootPrizeRarity.Five)
            {
                bucket = m_uncommon_loot_buckets.FirstOrDefault(x => x.UncommonLootType == UncommonLootType.PrizeFiveStar);
            }

            // No bucket, move to next state
            if (bucket == null)
            {
                continue;
            }

            // Add to bucket
            bucket.LootList.Add(prize);
        }

        // Iterate over unequipped capsules
        List<LootCapsule> capsules = MonoBehaviourSingleton<CapsuleManager>.Instance.get_current_capsules();
        foreach (LootCapsule capsule in capsules)
        {
            // Ignore resource capsules
            if (capsule.Utility == 0)
            {
                continue;
            }

            // Identify bucket
            UncommonLootBucket bucket = null;
            // Matched by runtime type; a capsule that is neither subtype finds no bucket.
            if (capsule is LootCapsuleBoost)
            {
                bucket = m_uncommon_loot_buckets.FirstOrDefault(x => x.UncommonLootType == UncommonLootType.CapsuleBoost);
            }
            else if (capsule is LootCapsuleClaw)
            {
                bucket = m_uncommon_loot_buckets.FirstOrDefault(x => x.UncommonLootType == UncommonLootType.CapsuleClaw);
            }

            // No bucket, move to next state
            if (bucket == null)
            {
                continue;
            }

            // Add to bucket
            bucket.LootList.Add(capsule);
        }
    }
}
