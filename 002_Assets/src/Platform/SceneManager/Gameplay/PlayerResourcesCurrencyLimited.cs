/*
 * A currency collected in batches, gated by a network timer and an optional cap. collect adds
 * CollectAmount, then restarts the regen timer with MaturityTimeSpan, which BonusManager's
 * regen-time bonus shortens. When the first-session ABVariables flag is set and nothing has been
 * collected yet, the timer is bypassed. Instance is set only if the loading scene was shown.
 */
using System;
using CoreTech;
using CoreTech.Logging;
using Ducky.Host.SceneManagement;
using UnityEngine;

/// <summary>
/// regenerates over time.
/// </summary>
public sealed class PlayerResourceCurrencyLimited : PlayerResource {
    private const string REGEN_TIMER_KEY = "limited_currency_regen_timer";
    /// <summary>
    /// Upper bound on the time factor. Factor = clamp(1 - bonus, 0, 0.99): 60 minutes gives 59.4
    /// with no bonus, 45 with a bonus of 0.25, and 0 with a bonus of 1 or more.
    /// </summary>
    private const double MATURITY_TIME_MODIFIER_MAX = 0.99d;

    [SerializeField]
    private int m_collection_amount_base;
    [SerializeField]
    private int m_maturity_time_minutes;

    /// <summary>
    /// Static holder, separate from MonoBehaviourSingleton.
    /// </summary>
    private static SingletonObject<PlayerResourceCurrencyLimited> m_singleton_object = new SingletonObject<PlayerResourceCurrencyLimited>();
    public static PlayerResourceCurrencyLimited Instance {
        get { return m_singleton_object.Instance; }
        private set { m_singleton_object.Instance = value; }
    }

    public TimeSpan MaturityTimeSpan {
        get {
            double bonus = MathHelperPC2.clamp(1 - MonoBehaviourSingleton<BonusManager>.Instance.get_prize_line_bonus_float_value(PrizeLineBonusType.RegenTotalTime),
                0, MATURITY_TIME_MODIFIER_MAX);
            return TimeSpan.FromMinutes(m_maturity_time_minutes * bonus);
        }
    }

    public int CollectAmount {
        // Recomputed on each read, with the current bonuses.
        get { return get_collection_amount(CollectAmountBase); }
    }

    public int CollectAmountBase {
        get { return m_collection_amount_base; }
    }

    public int MaxAmount {
        get {
            // Example: a multiplier of 2.5 and a CollectAmount of 40 give a cap of 100. With the
            // flag off there is no effective cap.
            if (ABVariables.CURRENCY_LIMITED_MAX_AVAILABILITY.Value)
                return Mathf.FloorToInt(ABVariables.CURRENCY_LIMITED_MAX_MULTIPLIER.Value * CollectAmount);
            return int.MaxValue;
        }
    }

    /// <summary>
    /// Time remaining until available to collect.
    /// If 0, ready to collect.
    /// </summary>
    public TimeSpan TimeRemaining {
        get {
            // First-session collection skips the timer entirely.
            if (CanCollectFirstSession)
                return new TimeSpan();
            TimeSpan result = MonoBehaviourSingleton<CoreTech.TimerManager>.Instance.get_time_remaining(REGEN_TIMER_KEY);
            // An expired timer reports negative time, which is shown as zero.
            if (result.TotalSeconds >= 0)
                return result;
            return new TimeSpan();
        }
    }

    public bool CanCollectFirstSession {
        get { return ABVariables.USE_TUTORIAL_SCREEN_MACHINE_01_FIRST_SESSION.Value && Statistics.NumCurrencyLimitedCollected == 0; }
    }

    public bool IsMaxed {
        get { return Amount >= MaxAmount; }
    }

    public bool CanCollect {
        get {
            // Checked only before collecting, so one collection can take Amount above MaxAmount.
            if (IsMaxed) return false;
            return TimeRemaining.TotalSeconds <= 0;
        }
    }

    public static event Action<int> on_currency_limted_collected_event = null;

    /// <summary>
    /// Example: a base of 30 with a regen bonus of 0.25 gives 37.5, rounded up to 38, plus a flat
    /// bonus from BonusManager.
    /// </summary>
    public static int get_collection_amount(int base_amount) {
        float modifier = 1 + MonoBehaviourSingleton<BonusManager>.Instance.get_prize_line_bonus_float_value(PrizeLineBonusType.RegenAmount);
        int result = Mathf.CeilToInt(base_amount * modifier);
        return result + MonoBehaviourSingleton<BonusManager>.Instance.FacebookFriendBonusCurrencyLimited;
    }

    /// <summary>
    /// Calls are dropped from builds that define neither UNITY_EDITOR nor DEBUG.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_set_time_remaining(int seconds) {
        // Clearing first replaces any running timer.
        MonoBehaviourSingleton<TimerManager>.Instance.clear_timer(REGEN_TIMER_KEY);
        MonoBehaviourSingleton<TimerManager>.Instance.add_network_timer(REGEN_TIMER_KEY, TimeSpan.FromSeconds(seconds));
    }

    public bool collect() {
        if (!CanCollect)
            return false;
        // Goes through change_amount, so the changed event fires.
        change_amount(CollectAmount, PlayerResourceSource.PlayerActivatedRegen);
        MonoBehaviourSingleton<TimerManager>.Instance.clear_timer(REGEN_TIMER_KEY);
        MonoBehaviourSingleton<TimerManager>.Instance.add_network_timer(REGEN_TIMER_KEY, MaturityTimeSpan);
        // Reports CollectAmount read again at this point.
        if (on_currency_limted_collected_event != null)
            on_currency_limted_collected_event(CollectAmount);
        return true;
    }

    public override void on_setup() {
        // Must happen in setup, because load reads m_starting_amount.
        if (ABVariables.USE_TUTORIAL_SCREEN_MACHINE_01_FIRST_SESSION.Value)
            m_starting_amount = ABVariables.CURRENCY_LIMITED_STARTING_AMOUNT.Value;

        base.on_setup();
    }

    private void Awake() {
        // If the loading scene was not shown, Instance is left unchanged.
        if (LoadingSceneLogic.LoadingSceneShown)
            Instance = this;
    }
}
