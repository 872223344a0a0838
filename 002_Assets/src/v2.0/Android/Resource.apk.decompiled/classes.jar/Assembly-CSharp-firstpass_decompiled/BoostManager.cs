/*
 * Runs the timed boost offers: it keeps the child Boost components, picks which BoostOffer to
 * show, and saves and loads their state along with a count of expired offers. on_setup gathers the
 * boosts, subscribes to offer and cross-promo events and starts offer_coroutine, which counts down
 * unpaused seconds until it raises either a cross-promo request or an offer, then ends. Accepting,
 * letting an offer expire or dismissing the cross-promo restarts the coroutine, so only one
 * countdown runs at a time. Each expired offer lengthens the next wait, up to the configured
 * maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoostManager : MonoBehaviourSingletonVersioned<BoostManager>
{
    /// <summary>
    /// Key for the time the cross-promo was last requested, which is compared against the cooldown
    /// before requesting it again.
    /// </summary>
    private const string CROSS_PROMO_SHOWN_DATE_SAVE_KEY = "BoostManager::CrossPromoShown";

    private const string EXPIRED_OFFERS_SAVE_KEY = "BoostManager::ExpiredOffers";

    /// <summary>
    /// Not read here: offer_coroutine ticks with literal 1-second waits.
    /// </summary>
    private const float OFFER_POLL_RATE = 1f;

    [SerializeField]
    private List<BoostOffer> m_offers;

    [SerializeField]
    private float m_expiring_threshold;

    [SerializeField]
    private float m_expired_step;

    /// <summary>
    /// Number of expired offers that makes up one step of extra wait in
    /// calculate_next_time_until_offer.
    /// </summary>
    [SerializeField]
    private int m_expires_until_step;

    [SerializeField]
    private int m_max_active_boosts;

    private float m_time_until_offer;

    private int m_expired_offers;

    private int m_default_offer_rate;

    private int m_max_offer_rate;

    public static event Action<BoostOffer> on_boost_offer_available_event;

    public static event Action<bool> on_cross_promo_requested_event;

    /// <summary>
    /// Null until on_setup runs, so load, save and every lookup depend on on_setup having been
    /// called first.
    /// </summary>
    public List<Boost> Boosts { get; private set; }

    public bool IsPaused { get; set; }

    public override int SystemVersion
    {
        get
        {
            return 1;
        }
    }

    public int MaxActiveBoosts
    {
        get
        {
            return this.m_max_active_boosts;
        }
    }

    public bool HasMaxActiveBoosts
    {
        get
        {
            return this.get_active_boosts().Count >= this.MaxActiveBoosts;
        }
    }

    public float TimeUntilOffer
    {
        get
        {
            return this.m_time_until_offer;
        }
    }

    protected override string SystemSaveKey
    {
        get
        {
            return "BoostManager";
        }
    }

    public void on_setup()
    {
        // Includes Boost components on inactive children and on this object itself.
        this.Boosts = new List<Boost>(base.GetComponentsInChildren<Boost>());
        BoostOffer.on_boost_offer_accepted_event += new Action<BoostOffer>(this.on_boost_offer_accepted_listener);
        BoostOffer.on_boost_offer_expired_event += new Action<BoostOffer>(this.on_boost_offer_expired_listener);
        ToastCrossPromo.on_cross_promo_toast_dismissed_event += new Action(this.on_cross_promo_dismissed_listener);
        this.m_default_offer_rate = ABVariables.BOOST_OFFER_TOAST_MINIMUM_TIME.Value;
        this.m_max_offer_rate = ABVariables.BOOST_OFFER_TOAST_MAXIMUM_TIME.Value;
        base.StartCoroutine(this.offer_coroutine(1f));
    }

    /// <summary>
    /// True only for the primary, premium and limited currencies; every other resource type returns
    /// false.
    /// </summary>
    public static bool can_be_multiplied(PlayerResourceType type)
    {
        if (type != PlayerResourceType.CurrencyPremium && type != PlayerResourceType.CurrencyLimited)
        {
            return type == PlayerResourceType.CurrencyPrimary;
        }
        return true;
    }

    public Boost get_boost(BoostType type)
    {
        return this.Boosts.FirstOrDefault((Boost x) => x.BoostType == type);
    }

    public List<Boost> get_active_boosts()
    {
        return this.Boosts.FindAll((Boost x) => x.IsActive);
    }

    /// <summary>
    /// Picks a type uniformly from all boosts, active or not; try_activate_boost may still swap it
    /// for an active boost.
    /// </summary>
    public Boost activate_random_boost(BoostActivationType activation_type, float? time = null)
    {
        return this.try_activate_boost(UtilityHelper.get_random_object<Boost>(this.Boosts).BoostType, activation_type, time);
    }

    /// <summary>
    /// At the cap, a random already-active boost is re-activated instead of the requested type, so
    /// the number of active boosts never grows past MaxActiveBoosts.
    /// </summary>
    public Boost try_activate_boost(BoostType type, BoostActivationType activation_type, float? time = null)
    {
        Boost boost = null;
        if (MonoBehaviourSingleton<BoostManager>.Instance.HasMaxActiveBoosts)
        {
            boost = MonoBehaviourSingleton<BoostManager>.Instance.get_random_active_boost();
        }
        else
        {
            boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(type);
        }
        boost.activate(activation_type, time);
        return boost;
    }

    public override void load()
    {
        base.load();
        this.Boosts.ForEach(delegate(Boost x)
        {
            x.load();
        });
        this.m_offers.ForEach(delegate(BoostOffer x)
        {
            x.load();
        });
        // Restores the count that lengthens offer intervals, so expired offers keep slowing offers
        // down across sessions.
        this.m_expired_offers = SaveSystem.get_int("BoostManager::ExpiredOffers", 0);
    }

    public override void save()
    {
        base.save();
        this.Boosts.ForEach(delegate(Boost x)
        {
            x.save();
        });
        this.m_offers.ForEach(delegate(BoostOffer x)
        {
            x.save();
        });
        SaveSystem.set_int("BoostManager::ExpiredOffers", this.m_expired_offers);
    }

    private Boost get_random_active_boost()
    {
        List<Boost> active_boosts = this.get_active_boosts();
        if (active_boosts.Count > 0)
        {
            return UtilityHelper.get_random_object<Boost>(active_boosts);
        }
        return null;
    }

    /// <summary>
    /// The division is between integers before the float step applies. Example: default 30, 5
    /// expired offers, until_step 2, step 10, max 60 gives 5/2=2, 2*10=20, 30+20=50, min(50,60)=50.
    /// </summary>
    private float calculate_next_time_until_offer()
    {
        return Math.Min(m_default_offer_rate + m_expired_offers / m_expires_until_step * m_expired_step, m_max_offer_rate);
    }

    private IEnumerator offer_coroutine(float initial_delay = 0f)
    {
        yield return new WaitForSeconds(initial_delay);
        // Seconds to hold off after a restart before checking for expiring boosts or counting
        // down, so a boost that is already expiring does not trigger an offer at once.
        float min_delay = m_expiring_threshold + 1f;
        // The initial delay and the hold-off are taken out in advance because the countdown does
        // not tick during them. Example: delay 1, threshold 5 (hold-off 6), next time 50 gives 43
        // remaining, so the offer comes after about 50 unpaused seconds.
        m_time_until_offer = calculate_next_time_until_offer() - initial_delay - min_delay;
        while (true)
        {
            do
            {
                // Time spent paused, or while the world is not set up, does not count toward
                // min_delay or the offer countdown.
                yield return new WaitForSeconds(1f);
            }
            while (IsPaused || Main.IsWorldPaused || !Main.IsWorldSetup);
            min_delay -= 1f;
            if (min_delay > 0f)
            {
                continue;
            }
            Boost expiring_boost = Boosts.Find((Boost x) => x.IsActive && x.TimeRemaining <= m_expiring_threshold);
            if (expiring_boost != null)
            {
                // An active boost near its end forces an offer on this tick, ignoring the
                // remaining countdown.
                m_time_until_offer = 0f;
            }
            m_time_until_offer -= 1f;
            if (!(m_time_until_offer > 0f))
            {
                // Offers are filtered by the player's current level. With none unlocked, the
                // countdown simply restarts.
                List<BoostOffer> available_offers = m_offers.FindAll((BoostOffer x) => x.LevelRequirement <= MonoBehaviourSingleton<Player>.Instance.Level);
                if (available_offers.Count == 0)
                {
                    m_time_until_offer = calculate_next_time_until_offer();
                    continue;
                }
                List<Boost> active_boosts = Boosts.FindAll((Boost x) => x.IsActive);
                List<Boost> inactive_boosts = Boosts.FindAll((Boost x) => !x.IsActive);
                available_offers.ForEach(delegate(BoostOffer x)
                {
                    x.reset();
                });
                TimeSpan time_since_last_cross_promo = DateTime.Now - SaveSystem.get_date("BoostManager::CrossPromoShown");
                // The cross-promo takes priority over a boost offer only if it is enabled,
                // unlocked by level, off cooldown, ready, and has a listener.
                if (ABVariables.CROSS_PROMO_TOAST_ENABLED.Value && MonoBehaviourSingleton<Player>.Instance.Level >= ABVariables.CROSS_PROMO_TOAST_UNLOCK_LEVEL.Value && time_since_last_cross_promo.TotalSeconds >= ABVariables.CROSS_PROMO_TOAST_COOLDOWN.Value && CrossPromo.IsCrossPromotionReady && BoostManager.on_cross_promo_requested_event != null)
                {
                    BoostManager.on_cross_promo_requested_event(true);
                    SaveSystem.set_date("BoostManager::CrossPromoShown", DateTime.Now);
                    // Ends the coroutine. It restarts only when the cross-promo toast is
                    // dismissed.
                    break;
                }
                BoostOffer offer = null;
                if (expiring_boost != null)
                {
                    offer = available_offers.Find((BoostOffer x) => x.BoostType == expiring_boost.BoostType);
                    // The offer's duration is set to what is left on the expiring boost.
                    offer.Duration = get_boost(offer.BoostType).TimeRemaining;
                }
                else if (active_boosts.Count == 0 || active_boosts.Count >= MaxActiveBoosts)
                {
                    // With nothing active, or every slot full, any unlocked offer may be chosen.
                    offer = UtilityHelper.get_random_object(available_offers);
                }
                else
                {
                    // Otherwise only offers for boosts that are not yet active are candidates.
                    List<BoostOffer> offers = new List<BoostOffer>();
                    inactive_boosts.ForEach(delegate(Boost x)
                    {
                        offers.Add(available_offers.Find((BoostOffer y) => x.BoostType == y.BoostType));
                    });
                    offer = UtilityHelper.get_random_object(offers);
                }
                if (BoostManager.on_boost_offer_available_event != null)
                {
                    BoostManager.on_boost_offer_available_event(offer);
                }
                // Ends the coroutine after one offer. The accepted or expired listener starts the
                // next countdown.
                break;
            }
        }
    }

    private void on_boost_offer_accepted_listener(BoostOffer offer)
    {
        StopAllCoroutines();
        StartCoroutine(offer_coroutine());
    }

    private void on_boost_offer_expired_listener(BoostOffer offer)
    {
        m_expired_offers++;
        StopAllCoroutines();
        // The offer's duration becomes the next initial delay, so the new countdown is shifted by
        // how long the offer was available.
        StartCoroutine(offer_coroutine(offer.Duration));
    }

    private void on_cross_promo_dismissed_listener()
    {
        StopAllCoroutines();
        StartCoroutine(offer_coroutine(1f));
    }

    private void Awake()
    {
        MonoBehaviourSingleton<BoostManager>.Instance = this;
    }
}
