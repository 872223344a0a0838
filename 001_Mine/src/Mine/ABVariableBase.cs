using System.Collections.Generic;

/// <summary>
/// Base of every A/B variable: a name known to the A/B service, registered so it can be found by name.
/// </summary>
public abstract class ABVariableBase
{
    private static Dictionary<string, ABVariableBase> s_variables = new Dictionary<string, ABVariableBase>();

    public string Name { get; private set; }
    public abstract object BoxedValue { get; }

    public static ICollection<ABVariableBase> AllVariables { get { return s_variables.Values; } }

    protected ABVariableBase(string name)
    {
        Name = name;
        s_variables[name] = this;
    }

    public static ABVariableBase find(string name)
    {
        ABVariableBase variable = null;
        s_variables.TryGetValue(name, out variable);
        return variable;
    }
}
