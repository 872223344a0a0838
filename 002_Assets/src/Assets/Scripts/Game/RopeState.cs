/// <summary>
/// The phases of the rope: moving, centring, lowering, raising, wiggling, returning to the bin,
/// exiting and entering, with waits between them.
/// </summary>
public enum RopeState
{
    Idle,
    Moving,
    CenteringOnObject,
    Lowering,
    WaitingAtBottom,
    Raising,
    Wiggling,
    WaitingAtTop,
    ReturningToBin,
    WaitingAtBin,
    ResolvingMovement,
    Exiting,
    Entering,
}
