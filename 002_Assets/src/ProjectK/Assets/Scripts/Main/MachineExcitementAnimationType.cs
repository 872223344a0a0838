/// <summary>
/// The phases of a machine's excitement animation: build-up, then the start, middle and end of a
/// celebration.
/// </summary>
public enum MachineExcitementAnimationType
{
    ExcitementBuildUp,
    CelebrationStarting,
    Celebration,
    CelebrationEnding,
}
