using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// The ad networks the ad system mediates, and how often a banner cycles.
/// </summary>
public static class AdSystemConfig
{
    private static readonly ReadOnlyCollection<AdWrapperBase> s_ad_sdks = new List<AdWrapperBase> { new AdNetworkStandIn(), new TapjoyWrapper() }.AsReadOnly();

    public static ReadOnlyCollection<AdWrapperBase> AdSDKs { get { return s_ad_sdks; } }
    public static float BannerCycleRefreshFrequency { get { return 30.0f; } }
}
