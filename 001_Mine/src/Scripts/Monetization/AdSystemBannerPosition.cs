/// <summary>
/// Where a banner is placed on screen: Top or Bottom.
/// </summary>
public enum AdSystemBannerPosition
{
    Top,
    Bottom
}
