// Stand-in for the ad networks (native SDKs) behind the maker's mediation, AdSystemCore. Its interstitials,
// incentivized videos and banners cache at once and show at once: it reports loaded, displayed, the reward and
// dismissed by calling AdSystemCore's listener methods by name, as a native SDK does. A reward is the REWARD_AMOUNT
// that the placement's entry in the ad profile (Resources "AdProfiles") gives.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdNetworkStandIn : AdWrapperBase, IBanner, IInterstitial, IIncentivized
{
    private const string IDENTITY = "StandInNetwork";

    private string m_listener_object_name;
    private HashSet<string> m_cached_interstitials = new HashSet<string>();
    private HashSet<string> m_cached_incentivized = new HashSet<string>();

    public override void initialize(string listener_object_name)
    {
        m_listener_object_name = listener_object_name;
    }

    public override void enable_test_mode()
    {
    }

    public override string get_identity()
    {
        return IDENTITY;
    }

    public override void create_platform_banner(Hashtable data)
    {
    }

    public override void create_platform_interstitial(Hashtable data)
    {
    }

    public override void create_platform_incentivized(Hashtable data)
    {
    }

    public bool enable(float refresh_frequency, AdSystemBannerPosition position, Hashtable parameters)
    {
        report("banner_loaded_listener", get_identity());
        return true;
    }

    public void disable()
    {
    }

    public void show()
    {
    }

    public void hide()
    {
    }

    public void next()
    {
    }

    public void on_pause()
    {
    }

    public void on_unpause()
    {
    }

    void IInterstitial.cache(string placement_alias, string placement_id)
    {
        m_cached_interstitials.Add(placement_id);
        report("interstitial_loaded_listener", get_identity() + "_" + placement_id);
    }

    bool IInterstitial.has_cached(string placement_id)
    {
        return m_cached_interstitials.Contains(placement_id);
    }

    void IInterstitial.show(string placement_alias, string placement_id)
    {
        m_cached_interstitials.Remove(placement_id);
        report("interstitial_displayed_listener", get_identity() + "_" + placement_id);
        report("interstitial_dismissed_listener", get_identity() + "_" + placement_id);
    }

    void IIncentivized.cache(string placement_alias, string placement_id)
    {
        m_cached_incentivized.Add(placement_id);
        report("incentivized_loaded_listener", get_identity() + "_" + placement_id);
    }

    bool IIncentivized.has_cached(string placement_id)
    {
        return m_cached_incentivized.Contains(placement_id);
    }

    void IIncentivized.show(string placement_alias, string placement_id)
    {
        m_cached_incentivized.Remove(placement_id);
        report("incentivized_displayed_listener", get_identity() + "_" + placement_id);
        show_incentivized(placement_alias, placement_id);
    }

    // The shown ad runs to its end: its reward, then dismissed.
    protected virtual void show_incentivized(string placement_alias, string placement_id)
    {
        Dictionary<string, string> reward = new Dictionary<string, string>();
        reward[AdSystemCore.JSON_PROVIDER_NAME_KEY] = get_identity();
        reward[AdSystemCore.JSON_PLACEMENT_ALIAS_KEY] = placement_alias;
        reward[AdSystemCore.JSON_REWARD_AMOUNT_KEY] = get_reward_amount(placement_alias, placement_id);
        report("incentivized_reward_granted_listener", reward.to_json());

        report("incentivized_dismissed_listener", get_identity() + "_" + placement_id);
    }

    private string get_reward_amount(string placement_alias, string placement_id)
    {
        foreach (TextAsset profile in Resources.LoadAll("AdProfiles", typeof(TextAsset)))
        {
            AdMediation mediation = AdSystemProfileParserJSON.parse(profile.text).get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
            for (AdProvider provider = mediation != null ? mediation.get_first_provider() : null; provider != null; provider = mediation.get_next_provider())
            {
                if (provider.m_provider == get_identity() && provider.m_placement_id == placement_id)
                {
                    return provider.m_params[AdSystemCore.JSON_REWARD_AMOUNT_KEY] as string;
                }
            }
        }
        return null;
    }

    // Calls the listener and its metrics twin (track_...), as the native SDKs send both.
    protected void report(string listener, string message)
    {
        GameObject listener_object = GameObject.Find(m_listener_object_name);
        listener_object.SendMessage(listener, message);
        listener_object.SendMessage("track_" + listener, message);
    }
}
