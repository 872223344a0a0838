/// <summary>
/// The states of a claw: idle, opening, closing, waiting to raise or to return, or having lost its
/// object on return.
/// </summary>
public enum ClawState
{
    Idle,
    Opening,
    Closing,
    WaitingForRaise,
    WaitingForReturn,
    ObjectLostOnReturn,
}
