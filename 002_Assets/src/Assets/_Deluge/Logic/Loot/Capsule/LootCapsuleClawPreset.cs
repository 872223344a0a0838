/*
 * A claw capsule that grants the claw data fixed in the inspector.
 */
using UnityEngine;

public class LootCapsuleClawPreset : LootCapsuleClaw
{
    [SerializeField] private ClawSaveData m_data;

    protected override ClawSaveData ClawSaveData { get { return m_data; } }
}
