/*
 * A capsule loot that adds a claw to the claw inventory after its base rewards are activated.
 * Subclasses pick the claw data by overriding ClawSaveData, which by default asks the claw helper
 * to generate new data on every read.
 */
using UnityEngine;

public class LootCapsuleClaw : LootCapsule
{
    public override CapsuleType CapsuleType { get { return global::CapsuleType.Claw; } }

    ///////////
    // Claws //
    ///////////
    protected virtual ClawSaveData ClawSaveData { get { return MonoBehaviourSingleton<ClawHelper>.Instance.generate_new_claw_save_data(); } }

    public override string ToString()
    {
        return string.Format("{0} ({1})", UniqueID, DisplayName);
    }

    protected override System.Collections.Generic.List<RewardBase> activate_rewards(AcquisitionType type)
    {
        System.Collections.Generic.List<RewardBase> rewards = base.activate_rewards(type);
        generate_new_claw(type);
        return rewards;
    }

    private void generate_new_claw(AcquisitionType type)
    {
        // Read once, because the default getter generates fresh data on each access, so a second
        // read would give a different claw.
        ClawSaveData claw_save_data = ClawSaveData;
        MonoBehaviourSingleton<ClawInventory>.Instance.add(claw_save_data, type);
    }
}
