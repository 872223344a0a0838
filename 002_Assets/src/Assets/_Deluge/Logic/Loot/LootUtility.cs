/*
 * A weight value for loot that reads as 0 while any LootUtilityBlocker on the same object is
 * active, and otherwise as the inspector value.
 */
using UnityEngine;

public class LootUtility : MonoBehaviour
{
    [SerializeField] private float m_utility;

    private LootUtilityBlocker[] m_blockers;

    public virtual float Value
    {
        get
        {
            for (int i = 0, imax = m_blockers.Length; i < imax; ++i)
            {
                if (m_blockers[i].IsActive)
                {
                    return 0.0f;
                }
            }

            return m_utility;
        }
    }

    public virtual void setup(LootBase loot)
    {}

    private void Awake()
    {
        // Blockers are gathered only here, so Value needs Awake to have run first.
        m_blockers = GetComponents<LootUtilityBlocker>();
    }
}
