/*
 * Wraps a machine as a level-unlock reward that takes its level from the machine. Activation
 * changes no state itself and only broadcasts the machine's type through a static event.
 */
using UnityEngine;

public class RewardLevelUnlockMachine : RewardLevelUnlock
{
    public static event System.Action<MachineType> on_machine_unlocked_event;

    private Machine m_machine;

    public override int UnlockLevel
    {
        get { return m_machine.UnlockLevel; }
    }

    public Machine Machine
    {
        get { return m_machine; }
    }

    public RewardLevelUnlockMachine(Machine machine)
    {
        m_machine = machine;
    }

    public override void activate()
    {
        if (on_machine_unlocked_event != null)
            on_machine_unlocked_event(m_machine.MachineType);
    }
}
