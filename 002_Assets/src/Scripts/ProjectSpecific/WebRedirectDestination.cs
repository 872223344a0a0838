/// <summary>
/// Where a web redirect goes, Tapjoy or a video provider; GameHelperPC2 keeps the last one, and
/// Invalid is the default.
/// </summary>
public enum WebRedirectDestination
{
    Invalid,
    Tapjoy,
    VideoProvider,
}
