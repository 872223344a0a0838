/*
 * Builds an AdSystemProfile from the decoded JSON tree, walking services, then placement aliases,
 * then provider entries in list order. Each alias's list becomes one AdMediation, so list order is
 * waterfall order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads an ad profile: { "ServiceType": { "placement alias": [ provider, ... ] } }, each provider an object with
/// GC_PROVIDER_NAME, GC_PLACEMENT_ID and the placement's data.
/// </summary>
public static class AdSystemProfileParserJSON
{
    public static AdSystemProfile parse(string json)
    {
        AdSystemProfile profile = new AdSystemProfile();
        foreach (DictionaryEntry service in (Hashtable)JSONUtility.decode_json(json))
        {
            // Keys must match ServiceType names exactly, since Enum.Parse is case-sensitive here;
            // an unknown key throws and the whole parse fails.
            AdMediation.ServiceType type = (AdMediation.ServiceType)Enum.Parse(typeof(AdMediation.ServiceType), (string)service.Key);
            foreach (DictionaryEntry placement in (Hashtable)service.Value)
            {
                List<AdProvider> providers = new List<AdProvider>();
                foreach (Hashtable entry in (ArrayList)placement.Value)
                {
                    // The whole entry hashtable, name and ID included, becomes the provider's
                    // parameters; a missing or non-string name or ID becomes null through the as
                    // cast.
                    providers.Add(new AdProvider(entry[AdSystemCore.JSON_PROVIDER_NAME_KEY] as string, entry[AdSystemCore.JSON_PLACEMENT_ID_KEY] as string, entry));
                }
                // A repeated service and alias pair replaces the earlier mediation in the profile.
                profile.add_mediation(type, new AdMediation((string)placement.Key, providers));
            }
        }
        return profile;
    }
}
