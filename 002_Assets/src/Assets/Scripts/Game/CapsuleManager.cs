using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A singleton that manages which capsules are available.
/// </summary>
public class CapsuleManager : MonoBehaviourSingleton<CapsuleManager>
{
    /// <summary>
    /// Contains capsule lock information. This allows us to determine if capsules are unlocked
    /// (and based on what requirements).
    /// </summary>
    public CapsuleLock[]          CapsuleLocks  { get { return m_capsule_locks; } }
    [UnityEngine.SerializeField]
    private CapsuleLock[]         m_capsule_locks = null;

    private List<LootCapsule> m_capsules = null;
    private List<LootCapsule> m_current_capsules = null;

    /// <summary>
    /// Called in MainScene.
    /// </summary>
    public void on_setup()
    {
        // Depending on the machine, a different capsule should be grabbed.
        MachineManager.on_machine_changed_event += on_machine_changed_listener;

        // Remove invalid capsules
        m_capsules.RemoveAll(x => !x.IsValid);
    }
    
    /// <summary>
    /// Returns the given loot based on its uid.
    /// </summary>
    /// <param name="id">The unique id associated with this capsule from the machine. </param>
    public LootCapsule get_capsule(string id)
    {
        return m_capsules.FirstOrDefault(x => x.UniqueID == id);
    }
    
    #region Get current capsule(s)
    /// <summary>
    /// Getter for capsules associced with the current machine.
    /// </summary>
    public List<LootCapsule> get_current_capsules()
    {
        return m_current_capsules;
    }
    
    /// <summary>
    /// Getter for capsules with a given type and associced with the current machine.
    /// </summary>
    public List<LootCapsule> get_current_capsules<T>()
    {
        // Grab collection types and return list
        return m_current_capsules.FindAll(x => x is T);
    }

    /// <summary>
    /// Getter for the current capsule based on a unique id (if it exists).
    /// </summary>
    /// <param name="id">The unique id associated with this capsule from the machine. </param>
    public LootCapsule get_current_capsule(string id)
    {
        for (int i = 0, count = m_current_capsules.Count; i < count; i++)
        {
            if (m_current_capsules[i].UniqueID == id)
            {
                return m_current_capsules[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Helper function to get a capsule of a type with a random id.
    /// </summary>
    public T get_random_capsule<T>() where T : LootBase
    {
        return UtilityHelper.get_random_object(m_current_capsules.FindAll(x => (x is T && x.IsUnlocked))) as T;
    }
    #endregion
    
    #region Capsule lock management
    /// <summary>
    /// If a capsule is unlocked. This includes locked capsules that have been unlocked
    /// via ui/storefront
    /// </summary>
    public bool is_unlocked(CapsuleType type)
    {
        for (int i = CapsuleLocks.Length, j = 0; j < i; ++j)
        {
			if (CapsuleLocks[j].CapsuleType == type)
			{
				return CapsuleLocks[j].IsUnlocked;
			}
        }

		return false;
    }
    
    /// <summary>
    /// Returns the level requirement for the given capsule type.
    /// </summary>
    public int get_unlock_level(CapsuleType type)
    {
        for (int i = CapsuleLocks.Length, j = 0; j < i; ++j)
        {
			if (CapsuleLocks[j].CapsuleType == type)
			{
				return CapsuleLocks[j].UnlockLevel;
			}
        }
        
        return 0;
    }
    #endregion
    
    public void load()
    {
        for (int i = CapsuleLocks.Length, j = 0; j < i; ++j)
        {
            CapsuleLocks[j].load();
        }
    }
    
    public void save()
    {
        for (int i = CapsuleLocks.Length, j = 0; j < i; ++j)
        {
            CapsuleLocks[j].save();
        }
    }
    
    private void populate_current_capsules(MachineType machine_type)
    {
        if (m_current_capsules == null)
        {
            m_current_capsules = new List<LootCapsule>();
        }

        m_current_capsules.Clear();

        for (int i = m_capsules.Count, j = 0; j < i; ++j)
        {
            if (m_capsules[j].MachineType == machine_type)
            {
                m_current_capsules.Add(m_capsules[j]);
            }
        }
    }

    private void on_machine_changed_listener(MachineType previous, MachineType current)
    {
        populate_current_capsules(current);
    }

    private void Awake()
    {
        MonoBehaviourSingleton<CapsuleManager>.Instance = this;

        Array.Find(m_capsule_locks, x => x.CapsuleType == CapsuleType.Claw).UnlockLevel = ABVariables.CAPSULE_CLAW_UNLOCK_LEVEL.Value;

        m_capsules = new List<LootCapsule>(GetComponentsInChildren<LootCapsule>());
    }
}
