/// <summary>
/// A single call through which an implementer applies its mystery reward source type.
/// </summary>
public interface IMysteryRewardSource
{
    void apply_mystery_reward_source_type();
}
