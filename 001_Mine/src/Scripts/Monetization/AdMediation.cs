using System.Collections.Generic;

/// <summary>
/// The waterfall of providers for one placement alias: the first provider is tried, then the next on failure.
/// </summary>
public class AdMediation
{
    public enum ServiceType
    {
        Banner,
        Interstitial,
        Incentivized
    }

    public string m_placement_alias;
    public bool m_cache_placement = false;

    private List<AdProvider> m_providers;
    private int m_index = 0;

    public AdMediation(string placement_alias, List<AdProvider> providers)
    {
        m_placement_alias = placement_alias;
        m_providers = providers;
    }

    public string get_placement_alias()
    {
        return m_placement_alias;
    }

    public AdProvider get_first_provider()
    {
        m_index = 0;
        return m_index < m_providers.Count ? m_providers[m_index] : null;
    }

    public AdProvider get_next_provider()
    {
        m_index++;
        return m_index < m_providers.Count ? m_providers[m_index] : null;
    }
}
