using System;
using UnityEngine;

/// <summary>
/// A capsule can be locked, requiring some criteria to be met before it is unlocked.
/// <para> Criteria can be requiring a level, or grabbing on that capsule X amount of times 
/// (live-ops driven). </para>
/// </summary>
[Serializable]
public class CapsuleLock
{
    [SerializeField]
    private CapsuleType m_capsule_type     = CapsuleType.Invalid;
    [SerializeField]
    private int         m_unlock_grabs     = 0;
    [SerializeField]
    private int         m_unlock_level     = 0;

    private bool        m_unlocked         = false;

    public bool IsUnlocked
    {
        get
        {
            if (m_unlocked)
            {
                return true;
            }

            bool ret = true;
            
            // If player unlocked this capsule and capsule unlocks with a level...
            if (UnlockLevel > 0)
            {
                ret = Player.Instance.Level >= UnlockLevel;
            }
            // ...Or if player unlocked this capsule and capsule unlocks with some amount of grabs...
            if (UnlockGrabs > 0)
            {
                ret = Statistics.NumGrabAttempts >= UnlockGrabs;
            }
            
            return ret;
        }
        // Manual force unlock
        set { m_unlocked = value; }
    }
    
    public CapsuleType CapsuleType  { get { return m_capsule_type; } }
    // Dynamically set by live-ops variables
    public int UnlockGrabs
    {
        get
        {
            if (CapsuleType == CapsuleType.MysteryReward)
            {
                return ABVariables.CAPSULE_MYSTERY_DECLINE_STEP_NEW.Value;
            }
            
            return m_unlock_grabs;
        }
    }

    public int UnlockLevel          { get { return m_unlock_level; } set { m_unlock_level = value; } }

    public void save()
    {
        SaveSystem.set_bool(get_is_unlocked_save_key(), IsUnlocked);
    }
    
    public void load()
    {
        m_unlocked = SaveSystem.get_bool(get_is_unlocked_save_key(), IsUnlocked);
    }

    #region Save keys
    private string get_is_unlocked_save_key()
    {
        return "FeatureUnlocked::Capsule[" + ((int)CapsuleType).ToString() + "]";
    }
    #endregion
}
