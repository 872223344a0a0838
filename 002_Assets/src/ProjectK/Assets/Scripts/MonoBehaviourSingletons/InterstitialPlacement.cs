/// <summary>
/// The points where an interstitial ad can be placed: game events, screen enters and exits, too few
/// coins, quitting, and debug.
/// </summary>
public enum InterstitialPlacement
{
    Debug,
    GameStart,
    Idle,
    MachineChanged,
    PrizeLineComplete,
    MachineComplete,
    ScreenMachineEnter,
    ScreenPrizeLines,
    ScreenClaws,
    ScreenMachineExit,
    ScreenShop,
    NotEnoughCoins,
    OnQuit,
}
