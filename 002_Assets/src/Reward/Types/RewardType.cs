/// <summary>
/// The kinds of reward: a resource, a loot, any prize, a resource bin, or a level reward resource.
/// </summary>
public enum RewardType
{
    Resource,
    Loot,
    AnyPrize,
    ResourceBin,
    LevelRewardResource,
}
