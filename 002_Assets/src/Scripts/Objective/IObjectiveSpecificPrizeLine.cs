/// <summary>
/// A marker interface with no members, so only the fact that a type implements it carries meaning.
/// </summary>
public interface IObjectiveSpecificPrizeLine
{
}
