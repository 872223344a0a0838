/*
 * Fills slots {0} and {1} of the m_name format with random entries from the two variant arrays,
 * setting Weight to 0 on each call.
 */
using UnityEngine;

public class ClawNameGeneratorDoubleVariant : ClawNameGeneratorBase
{
    [SerializeField]
    private string m_name;
    [SerializeField]
    private string[] m_variant_primary;
    [SerializeField]
    private string[] m_variants_secondary;

    public override string generate()
    {
        Weight = 0;
        return string.Format(m_name, m_variant_primary.get_random_entry(), m_variants_secondary.get_random_entry());
    }

    private void Awake()
    {
    }
}
