/*
 * Wraps a capsule lock as a level-unlock reward. The unlock level and capsule type are read from
 * the lock, and activation unlocks it and then raises a static event carrying this reward.
 */
using UnityEngine;

public class RewardLevelUnlockCapsule : RewardLevelUnlock
{
    public static event System.Action<RewardLevelUnlockCapsule> on_level_reward_unlock_capsule_event;

    private CapsuleLock m_capsule_lock;

    public override int UnlockLevel
    {
        get { return m_capsule_lock.UnlockLevel; }
    }

    public CapsuleType CapsuleType
    {
        get
        {
            if (m_capsule_lock == null)
                return global::CapsuleType.Invalid;
            else
                return m_capsule_lock.CapsuleType;
        }
    }

    public RewardLevelUnlockCapsule(CapsuleLock capsule_lock)
    {
        m_capsule_lock = capsule_lock;
    }

    public override void activate()
    {
        // The lock is flagged before the event fires, so listeners already see the capsule as
        // unlocked.
        m_capsule_lock.IsUnlocked = true;

        if (on_level_reward_unlock_capsule_event != null)
            on_level_reward_unlock_capsule_event(this);
    }
}
