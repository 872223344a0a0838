using LeanplumSDK;

/// <summary>
/// An A/B variable of type T: the A/B service's value, or the default when the service has none.
/// </summary>
public class ABVariable<T> : ABVariableBase
{
    private Var<T> m_var;

    public ABVariable(string name, T default_value) : base(name)
    {
        m_var = Var.Define(name, default_value);
    }

    public virtual T Value { get { return m_var.Value; } }
    public override object BoxedValue { get { return Value; } }
}
