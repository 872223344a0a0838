/*
 * Claw name generator that returns its serialized name and zeroes Weight on each call.
 */
using UnityEngine;

public class ClawNameGeneratorSimple : ClawNameGeneratorBase
{
    [SerializeField]
    private string m_name;

    public override string generate()
    {
        Weight = 0;
        return m_name;
    }

    private void Awake()
    {
    }
}
