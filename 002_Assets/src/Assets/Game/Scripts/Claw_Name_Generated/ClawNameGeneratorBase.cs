/*
 * Abstract base for weighted claw-name generators with a claw level range; subclasses supply
 * generate, and save and load keep the current weight in SaveSystem under a key built from m_id.
 */
using UnityEngine;

public abstract class ClawNameGeneratorBase : MonoBehaviour, IWeightedObject
{
    public int MinimumClawLevelLimit
    {
        get { return m_minimum_claw_level_limit; }
    }

    public int MaximumClawLevelLimit
    {
        get { return m_maximum_claw_level_limit; }
    }

    public int Weight
    {
        get
        {
            return m_weight;
        }
        set
        {
            m_weight = value;
        }
    }

    [SerializeField]
    private string m_id;
    [SerializeField]
    private int m_weight;
    [SerializeField]
    private int m_minimum_claw_level_limit;
    /// <summary>
    /// Defaults to int.MaxValue, so no upper level limit applies unless one is set.
    /// </summary>
    [SerializeField]
    private int m_maximum_claw_level_limit = int.MaxValue;

    private string SaveKey
    {
        get { return "ClawNameGenerator::" + m_id; }
    }

    public void save()
    {
        SaveSystem.set_int(SaveKey, m_weight);
    }

    public void load()
    {
        // The current weight is the default when nothing is saved.
        m_weight = SaveSystem.get_int(SaveKey, m_weight);
    }

    public abstract string generate();
}
