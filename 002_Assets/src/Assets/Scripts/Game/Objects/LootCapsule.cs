/// <summary>
/// Capsules are loot that can be only collected once, but collecting this "capsule" in itself
/// doesn't have any rewards. The player has to sit-and-wait for the capsule to open.
/// </summary>
public abstract class LootCapsule : LootBase
{
    [UnityEngine.SerializeField]
    private CapsuleLock m_local_lock = null;
    [UnityEngine.SerializeField]
    private string m_icon_name = "";

    public abstract CapsuleType CapsuleType         { get; }

    public override string IconName                 { get { return m_icon_name; } }

    public virtual bool IsValid                     { get { return true; } }

    /// <summary>
    /// Is this specific capsule unlocked. Unlocked based on the owning machine being unlocked
    /// as well as the its local "lock", which could be a chance of being unlocked per grab
    /// or an unlock after x grabs.
    /// </summary>
    public bool IsUnlocked        { get { return MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType) && m_local_lock.IsUnlocked; } }
}
