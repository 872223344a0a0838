/*
 * An int A/B variable read no lower than a minimum: a service value of -3 with minimum 0 reads as
 * 0.
 */
using System;

public class ABVariableInt : ABVariable<int>
{
    private int m_min_value;

    public ABVariableInt(string name, int default_value, int min_value = int.MinValue) : base(name, default_value)
    {
        m_min_value = min_value;
    }

    public override int Value { get { return Math.Max(base.Value, m_min_value); } }
}
