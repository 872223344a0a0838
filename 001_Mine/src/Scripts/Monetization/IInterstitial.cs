/// <summary>
/// An ad network that shows interstitials.
/// </summary>
public interface IInterstitial
{
    void cache(string placement_alias, string placement_id);
    bool has_cached(string placement_id);
    void show(string placement_alias, string placement_id);
    void on_pause();
    void on_unpause();
}
