/// <summary>
/// Lets an objective name the one MachineType it applies to.
/// </summary>
public interface IObjectiveSpecificMachine
{
    MachineType MachineType { get; }
}
