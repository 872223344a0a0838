/*
 * Fills slot {0} of the m_name format with a random variant, setting Weight to 0 on each call.
 */
using UnityEngine;

public class ClawNameGeneratorSingleVariant : ClawNameGeneratorBase
{
    [SerializeField]
    private string m_name;
    [SerializeField]
    private string[] m_variants;

    public override string generate()
    {
        Weight = 0;
        return string.Format(m_name, m_variants.get_random_entry());
    }

    private void Awake()
    {
    }
}
