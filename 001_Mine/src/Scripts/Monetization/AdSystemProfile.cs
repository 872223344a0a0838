using System.Collections.Generic;

/// <summary>
/// An ad profile: the mediation of each placement alias, per service.
/// </summary>
public class AdSystemProfile
{
    private Dictionary<string, AdMediation> m_mediations = new Dictionary<string, AdMediation>();

    public void add_mediation(AdMediation.ServiceType service, AdMediation mediation)
    {
        m_mediations[service + "/" + mediation.m_placement_alias] = mediation;
    }

    public AdMediation get_mediation(string placement_alias, AdMediation.ServiceType service)
    {
        AdMediation mediation = null;
        m_mediations.TryGetValue(service + "/" + placement_alias, out mediation);
        return mediation;
    }
}
