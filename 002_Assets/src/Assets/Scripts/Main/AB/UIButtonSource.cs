/// <summary>
/// Lists HUD and out-of-gems button sources, with Invalid as value zero.
/// </summary>
public enum UIButtonSource
{
	Invalid,
	BottomHUDFreePremium,
	TopHUDFreePremium,
	OutOfGemsFreePremium
}
