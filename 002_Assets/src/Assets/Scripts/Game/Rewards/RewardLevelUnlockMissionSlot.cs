/*
 * Wraps a mission slot as a level-unlock reward that takes its level from the slot. Activation
 * only raises a parameterless static event.
 */
using UnityEngine;

public class RewardLevelUnlockMissionSlot : RewardLevelUnlock
{
    public static event System.Action on_mission_slot_unlocked_event;

    private MissionSlot m_slot;

    public override int UnlockLevel
    {
        get { return m_slot.UnlockLevel; }
    }

    public RewardLevelUnlockMissionSlot(MissionSlot slot)
    {
        m_slot = slot;
    }

    public override void activate()
    {
        if (on_mission_slot_unlocked_event != null)
            on_mission_slot_unlocked_event();
    }
}
