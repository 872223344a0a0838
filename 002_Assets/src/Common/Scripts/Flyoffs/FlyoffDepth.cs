/// <summary>
/// The layers a flyoff can be placed on: world, screens, popups or interactable; World is the
/// default.
/// </summary>
public enum FlyoffDepth
{
    World,
    Screens,
    Popups,
    Interactable,
}
