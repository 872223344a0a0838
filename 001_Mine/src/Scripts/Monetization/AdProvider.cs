using System.Collections;

/// <summary>
/// One ad network and placement in a mediation waterfall, with the placement's data from the profile.
/// </summary>
public class AdProvider
{
    public string m_provider;
    public string m_placement_id;
    public Hashtable m_params;

    public AdProvider(string provider, string placement_id, Hashtable parameters)
    {
        m_provider = provider;
        m_placement_id = placement_id;
        m_params = parameters;
    }
}
