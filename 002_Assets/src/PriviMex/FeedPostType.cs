/// <summary>
/// The kinds of feed post: level up, login reward, claw max, machine complete or unlocked, and
/// jackpot.
/// </summary>
public enum FeedPostType
{
    LevelUp,
    LoginReward,
    ClawMax,
    MachineComplete,
    MachineUnlock,
    Jackpot,
}
