/*
 * Grants a loot item by ID. Activation looks the loot up and, when found, passes it the stored
 * acquisition type. The ID and acquisition type are saved under keys built by appending fixed
 * suffixes to the caller's save key, and the save-key constructor restores both at once.
 */
using UnityEngine;

public class RewardLoot : RewardBase
{
    [SerializeField] private string m_loot_id;

    public AcquisitionType AcquisitionType { get; private set; }
    public string LootID
    { 
        get { return m_loot_id; }
        private set { m_loot_id = value; }
    }

    public RewardLoot(string reward_generator_id, string loot_id, AcquisitionType acquisition_type)
        : base(RewardType.Loot, reward_generator_id)
    {
        m_loot_id = loot_id;
        AcquisitionType = acquisition_type;
    }

    public RewardLoot(string save_key) : base(save_key)
    {
        load(save_key);
    }

    public override void activate()
    {
        LootBase loot_base = GameHelperPC2.get_loot(LootID);

        // An ID with no matching loot makes activation do nothing.
        if (loot_base != null)
        {
            loot_base.on_acquisition(AcquisitionType, null, null, 0);
        }
    }

    public override void save(string save_key)
    {
        base.save(save_key);

        SaveSystem.set_string(get_loot_id_save_key(save_key), LootID);
        SaveSystem.set_enum(get_acquisition_type_save_key(save_key), AcquisitionType);
    }

    protected override void load(string save_key)
    {
        base.load(save_key);
        LootID = SaveSystem.get_string(get_loot_id_save_key(save_key), string.Empty);
        // When nothing was saved, the ID loads as an empty string and the acquisition type as
        // ClawGrab.
        AcquisitionType = SaveSystem.get_enum(get_acquisition_type_save_key(save_key), global::AcquisitionType.ClawGrab);
    }

    private string get_loot_id_save_key(string save_key)
    {
        // For example, save key "reward3" gives "reward3LootID", and the acquisition type uses
        // "reward3AcquisitionType".
        return save_key + "LootID";
    }

    private string get_acquisition_type_save_key(string save_key)
    {
        return save_key + "AcquisitionType";
    }
}
