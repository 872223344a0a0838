/// <summary>
/// A single call through which an implementer applies its mission source type.
/// </summary>
public interface IMissionSource
{
    void apply_mission_source_type();
}
