using System.Collections;

/// <summary>
/// Base of the ad network wrappers. A network reports back by calling AdSystemCore's listener methods by name on
/// the GameObject named at initialize, as the native SDKs do.
/// </summary>
public abstract class AdWrapperBase
{
    public abstract void initialize(string listener_object_name);
    public abstract void enable_test_mode();
    public abstract string get_identity();
    public abstract void create_platform_banner(Hashtable data);
    public abstract void create_platform_interstitial(Hashtable data);
    public abstract void create_platform_incentivized(Hashtable data);
}
