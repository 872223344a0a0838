/*
 * A capsule loot that starts the boost type set in the inspector through the boost manager when
 * its rewards are activated, marked as a capsule activation. It counts as valid only while the
 * boost manager returns a boost for that type.
 */
using UnityEngine;

public class LootCapsuleBoost : LootCapsule
{
    [SerializeField] private BoostType m_acquisition_boost_type;

    public override CapsuleType CapsuleType { get { return global::CapsuleType.Boost; } }

    public BoostType AcquisitionBoostType { get { return m_acquisition_boost_type; } }

    public override bool IsValid
    {
        get
        {
            // A type with no boost makes the capsule invalid whatever the base validity says.
            Boost boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(AcquisitionBoostType);
            if (boost == null)
            {
                return false;
            }

            return base.IsValid;
        }
    }

    public override string ToString()
    {
        return string.Format("{0} ({1})", UniqueID, AcquisitionBoostType);
    }

    protected override System.Collections.Generic.List<RewardBase> activate_rewards(AcquisitionType type)
    {
        System.Collections.Generic.List<RewardBase> rewards = base.activate_rewards(type);
        // The boost starts after the base rewards, and the returned list holds only those base
        // rewards.
        MonoBehaviourSingleton<BoostManager>.Instance.try_activate_boost(AcquisitionBoostType, BoostActivationType.Capsule);
        return rewards;
    }
}
