/*
 * Tracks the player's level, derived from the cumulative XP held by the XP resource. Awake sorts
 * the range definitions and builds a per-level requirement table and a cumulative threshold table
 * from the inspector data. load derives the level from XP, then checks it against the saved level
 * and fraction, and rewrites XP when they disagree. After on_setup subscribes, each XP change
 * steps Level through every level gained, and each step grants that level's reward and raises the
 * level-increased event.
 */
using System;
using System.Collections.Generic;
using CoreTech;
using UnityEngine;

public class Player : MonoBehaviourSingletonVersioned<Player> {
    public const int STARTING_LEVEL = 1;
    private const string LEVEL_SAVE_KEY = "Player::Level";
    private const string LEVEL_PROGRESS_SAVE_KEY = "Player::LevelProgress";
    /// <summary>
    /// Saved and recomputed progress may differ by up to this fraction (1%) before load rewrites
    /// the XP amount.
    /// </summary>
    private const float PATCHING_PROGRESS_MIN_DELTA = 0.01f;
    /// <summary>
    /// Highest reachable level; both tables are built up to it and the level derived from XP is
    /// clamped to it.
    /// </summary>
    [SerializeField]
    private int m_level_cap;
    /// <summary>
    /// Each requirement derived from a multiplier is rounded to a multiple of this value.
    /// </summary>
    [SerializeField]
    private int m_round_multiple;
    [SerializeField]
    private List<LevelDefinitionManual> m_manual_definitions;
    [SerializeField]
    private List<LevelDefinitionMultiplier> m_multiplier_definitions;
    private int m_level;
    /// <summary>
    /// Cumulative XP needed to reach each level, from STARTING_LEVEL (0) to LevelCap.
    /// </summary>
    private Dictionary<int, int> m_total_xp_table = new Dictionary<int, int>();
    /// <summary>
    /// XP needed to go from the key level to the next one.
    /// </summary>
    private Dictionary<int, int> m_xp_req_table = new Dictionary<int, int>();
    private PlayerResourceXP m_resource_xp;

    public override int SystemVersion {
        get { return 4; }
    }

    public int Level {
        get { return m_level; }
        // Only a real change acts, so each level grants its reward and raises the event once per
        // change, reward first.
        private set {
            if (m_level != value) {
                m_level = value;
                collect_reward();
                if (on_level_increased_event != null)
                    on_level_increased_event(m_level);
            }
        }
    }

    public int LevelCap {
        get { return m_level_cap; }
    }

    public bool IsAtLevelCap {
        get { return Level == LevelCap; }
    }

    protected override String SystemSaveKey {
        get { return "Player"; }
    }

    private PlayerResourceXP ResourceXp {
        get {
            // Resolved lazily and cached; it stays null if the manager has no XP resource of type
            // PlayerResourceXP.
            if (m_resource_xp == null)
                m_resource_xp = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_resource(PlayerResourceType.XP) as PlayerResourceXP;
            return m_resource_xp;
        }
    }

    public static event Action<int> on_level_loaded_event;
    public static event Action<int> on_level_increased_event;

    /// <summary>
    /// Must run before XP changes, or level-ups from those changes are never processed.
    /// </summary>
    public void on_setup() {
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
    }

    public override void load() {
        base.load();
        // Writes the field rather than Level, so loading grants no rewards and raises no increase
        // event.
        m_level = Mathf.Min(get_level_from_total_xp(ResourceXp.Amount), LevelCap);
        if (SaveSystem.has_key(LEVEL_SAVE_KEY, SaveKeyType.Other) && SaveSystem.has_key(LEVEL_PROGRESS_SAVE_KEY, SaveKeyType.Other)) {
            int level = SaveSystem.get_int(LEVEL_SAVE_KEY, 0);
            float progress = SaveSystem.get_float(LEVEL_PROGRESS_SAVE_KEY, 0f);
            float xp_progress = get_progress_from_xp(ResourceXp.Amount);
            // Example: saved level 5 at 0.5, thresholds 1000 and 1400, giving 1000 + 400 * 0.5 =
            // 1200 XP. patch_amount raises no change event, so no level-up runs.
            if (m_level != level || Mathf.Abs(progress - xp_progress) > PATCHING_PROGRESS_MIN_DELTA) {
                int min_xp = get_total_xp_requirement(level);
                int max_xp = get_total_xp_requirement(level + 1);
                int progress_xp = (int)(min_xp + (max_xp - min_xp) * progress);
                m_level = level;
                ResourceXp.patch_amount(progress_xp);
            }
        }
        // Raised with the final level, after any rewrite.
        if (on_level_loaded_event != null)
            on_level_loaded_event(Level);
    }

    public override void save() {
        base.save();
        SaveSystem.set_int(LEVEL_SAVE_KEY, m_level);
        // Storing the level plus a fraction lets load rebuild XP against the current tables.
        SaveSystem.set_float(LEVEL_PROGRESS_SAVE_KEY, get_progress_from_xp(ResourceXp.Amount));
    }

    /// <summary>
    /// Example: thresholds 1000 and 1400 with 1200 XP give 0.5. At the cap the result is 1.
    /// </summary>
    public float get_progress_from_xp(int xp) {
        int level = get_level_from_total_xp(xp);
        if (level == LevelCap)
            return 1.0f;
        int new_level_requirement = get_total_xp_requirement(level);
        int next_level_requirement = get_total_xp_requirement(level + 1);
        return Mathf.Min((xp - new_level_requirement) / (float)(next_level_requirement - new_level_requirement), 1.0f);
    }

    public int get_total_xp_requirement(int level) {
        int result = 0;
        // Levels outside the table, below STARTING_LEVEL or above LevelCap, yield 0.
        if (m_total_xp_table.TryGetValue(level, out result))
            return result;
        return 0;
    }

    /// <summary>
    /// A linear scan that returns the first level whose next threshold exceeds xp. The indexer
    /// throws KeyNotFoundException if Awake has not filled the table up to LevelCap.
    /// </summary>
    public int get_level_from_total_xp(int xp) {
        for (int level = STARTING_LEVEL; level < LevelCap; level++) {
            if (xp < m_total_xp_table[level + 1])
                return level;
        }
        return LevelCap;
    }

    private void setup_xp_table() {
        // Manual entries go in first, and the first entry for a level wins.
        foreach (LevelDefinitionManual definition in  m_manual_definitions) {
            if (m_xp_req_table.ContainsKey(definition.Level)) continue;
            m_xp_req_table[definition.Level] = definition.XpRequirement;
        }

        foreach (LevelDefinitionMultiplier definition in  m_multiplier_definitions) {
            // Each level is the previous requirement times the multiplier, rounded. Example: 200 *
            // 1.5 with a multiple of 10 gives 300. Manually set levels are kept.
            for (int level = definition.LevelStart; level <= definition.LevelEnd; level++) {
                if (level > LevelCap) break;
                if (m_xp_req_table.ContainsKey(level)) continue;
                int xp_req = 0;
                bool found_xp = m_xp_req_table.TryGetValue(level - 1, out xp_req);
                // With no previous requirement the level is skipped, and the next levels in the
                // range miss too unless set manually.
                if (!found_xp) continue;
                int new_xp =  MathHelper.round_to_multiple(xp_req * definition.XpMultiplier, m_round_multiple);
                // A falling value, such as from a multiplier below 1, ends this range.
                if (new_xp < xp_req) break;
                m_xp_req_table[level] = new_xp;
            }
        }

        m_total_xp_table[STARTING_LEVEL] = 0;
        // Example: requirements of 100 and 150 give totals of 100 at level 2 and 250 at level 3. A
        // requirement is needed for every level below LevelCap.
        for (int i = STARTING_LEVEL + 1; i <= LevelCap; i++)
            m_total_xp_table[i] = m_total_xp_table[i - 1] + m_xp_req_table[i - 1];
    }

    private void on_resource_changed_listener(PlayerResourceType type, int new_value, int delta, PlayerResourceSource source) {
        if (type != PlayerResourceType.XP) return;
        int old_xp = new_value - delta;
        int old_level = get_level_from_total_xp(old_xp);
        int new_level = get_level_from_total_xp(new_value);
        // Starting at old_level is harmless because the setter ignores an unchanged value.
        // Example: going from 3 to 5 fires for levels 4 and 5.
        for (int level = old_level; level <= new_level; level++) {
            Level = level;
        }
    }

    private void collect_reward() {
        // Levels with no reward get null, and nothing happens.
        RewardBase reward = MonoBehaviourSingleton<LevelRewardManager>.Instance.get_reward(Level);
        if (reward != null)
            reward.activate();
    }

    private void Awake() {
        MonoBehaviourSingleton<Player>.Instance = this;
        // Ranges must be in LevelStart order because setup_xp_table chains each level onto the one
        // before.
        m_multiplier_definitions.Sort((x, y) => x.LevelStart.CompareTo(y.LevelStart));
        setup_xp_table();
    }

    /// <summary>
    /// Fixed XP requirement for a single level.
    /// </summary>
    [System.Serializable]
    class LevelDefinitionManual {
        [SerializeField]
        private int m_level;
        [SerializeField]
        private int m_xp_requirement;

        public int Level {
            get { return m_level; }
        }

        public int XpRequirement {
            get { return m_xp_requirement; }
        }
    }

    /// <summary>
    /// Inclusive range of levels whose requirements are chained with a multiplier.
    /// </summary>
    [System.Serializable]
    class LevelDefinitionMultiplier {
        [SerializeField]
        private int m_level_start;
        [SerializeField]
        private int m_level_end;
        [SerializeField]
        private float m_xp_multiplier;

        public int LevelStart {
            get { return m_level_start; }
        }

        public int LevelEnd {
            get { return m_level_end; }
        }

        public float XpMultiplier {
            get { return m_xp_multiplier; }
        }
    }
}
