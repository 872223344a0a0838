/*
 * Shows a single reward as an icon plus label text. popuplate casts the reward to each known
 * reward subtype and stores the results in fields. For boost-capsule loot it also resolves a boost
 * through BoostManager. It then switches each display object on or off, applies alpha, attaches
 * the boost widget or the machine icon, and writes the label text. set_alpha, get_display and
 * show_flyoffs read those stored cast fields, so they act on the last populated reward; before any
 * populate call the fields are null.
 */
using UnityEngine;

public class WidgetRewardIcon : MonoBehaviour
{
    /// <summary>
    /// Labels that receive the text; replaced by options.labels or options.label when either is
    /// given, otherwise the serialized set stays in use.
    /// </summary>
    [SerializeField]
    UILabel[] m_value;

    [SerializeField]
    GameObject m_display_any_prize;

    [SerializeField]
    GameObject m_display_boost;
    
    [SerializeField]
    GameObject m_display_capsule_boost;

    [SerializeField]
    GameObject m_display_capsule_claw;

    [SerializeField]
    GameObject m_display_capsule_resource;

    [SerializeField]
    GameObject m_display_currency_limited;

    [SerializeField]
    GameObject m_display_currency_premium;

    [SerializeField]
    GameObject m_display_currency_primary;

    [SerializeField]
    GameObject m_display_machine;

    [SerializeField]
    GameObject m_display_mission_slot;

    [SerializeField]
    GameObject m_display_prize_wheel_spin;

    [SerializeField]
    GameObject m_display_xp;

    /// <summary>
    /// Each of these holds the reward cast to its subtype by popuplate, or null when the reward is
    /// not of that type.
    /// </summary>
    RewardAnyPrize m_any_prize;
    RewardResource m_resource;
    RewardLevelUnlockCapsule m_unlock_capsule;
    RewardLevelUnlockMachine m_unlock_machine;
    RewardLevelUnlockMissionSlot m_unlock_mission;
    RewardLoot m_loot;
    /// <summary>
    /// Boost resolved from boost-capsule loot; cleared on every populate call so an earlier boost
    /// cannot linger.
    /// </summary>
    Boost m_boost;

    /// <summary>
    /// Per-call settings: labels takes precedence over label, verbose false shortens resource text,
    /// and the two alphas apply to display and labels separately.
    /// </summary>
    public sealed class Options
    {
        public RewardBase reward = null;
        public UILabel[] labels = null;
        public UILabel label = null;

        public bool verbose = true;

        public float alpha_display = 1;
        public float alpha_label = 1;
    }

    public void popuplate(WidgetRewardIcon.Options options)
    {
        // A null reward leaves all displays, text and cast fields exactly as the previous call set
        // them.
        if (options.reward == null)
            return;

        // Each as-cast yields null when the reward is not of that type, so only matching fields
        // become non-null.
        m_resource = options.reward as RewardResource;
        m_any_prize = options.reward as RewardAnyPrize;
        m_unlock_capsule = options.reward as RewardLevelUnlockCapsule;
        m_unlock_machine = options.reward as RewardLevelUnlockMachine;
        m_unlock_mission = options.reward as RewardLevelUnlockMissionSlot;
        m_loot = options.reward as RewardLoot;
        m_boost = null;

        if (m_loot != null)
        {
            // Only loot whose definition is a LootCapsuleBoost maps to a boost, looked up by that
            // capsule's AcquisitionBoostType.
            LootCapsuleBoost capsule_boost = GameHelperPC2.get_loot(m_loot.LootID) as LootCapsuleBoost;

            if (capsule_boost != null)
                m_boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(capsule_boost.AcquisitionBoostType);
        }

        // Every display gets an explicit true or false, so displays shown for a previous reward
        // are turned off.
        NGUITools.SetActive(m_display_currency_limited, m_resource != null && m_resource.ResourceType == PlayerResourceType.CurrencyLimited);
        NGUITools.SetActive(m_display_currency_primary, m_resource != null && m_resource.ResourceType == PlayerResourceType.CurrencyPrimary);
        NGUITools.SetActive(m_display_currency_premium, m_resource != null && m_resource.ResourceType == PlayerResourceType.CurrencyPremium);
        NGUITools.SetActive(m_display_prize_wheel_spin, m_resource != null && m_resource.ResourceType == PlayerResourceType.PrizeWheelSpin);
        NGUITools.SetActive(m_display_xp, m_resource != null && m_resource.ResourceType == PlayerResourceType.XP);

        NGUITools.SetActive(m_display_capsule_boost, m_unlock_capsule != null && m_unlock_capsule.CapsuleType == CapsuleType.Boost);
        // The claw capsule display also covers loot whose definition is exactly LootCapsuleClaw;
        // the GetType comparison does not match subclasses.
        NGUITools.SetActive(m_display_capsule_claw, (m_unlock_capsule != null && m_unlock_capsule.CapsuleType == CapsuleType.Claw)
                                                 || (m_loot != null && GameHelperPC2.get_loot(m_loot.LootID).GetType() == typeof(LootCapsuleClaw)));
        NGUITools.SetActive(m_display_capsule_resource, m_unlock_capsule != null && m_unlock_capsule.CapsuleType == CapsuleType.Resource);

        NGUITools.SetActive(m_display_machine, m_unlock_machine != null);
        NGUITools.SetActive(m_display_mission_slot, m_unlock_mission != null);
        NGUITools.SetActive(m_display_any_prize, m_any_prize != null);
        NGUITools.SetActive(m_display_boost, m_boost != null);

        // get_display picks the target display from the cast fields set above, so this must follow
        // them.
        set_alpha(options.alpha_display, options.alpha_label);

        // The boost's own widget goes under m_display_boost, which was activated just above.
        if (m_boost != null)
            UIHelper.attach_widget(m_boost.WidgetID, m_display_boost.transform);

        if (m_unlock_machine != null)
            m_display_machine.GetComponent<WidgetIcon2D>().change_sprite(m_unlock_machine.Machine.IconName);

        if (options.labels != null)
            m_value = options.labels;
        else if (options.label != null)
            m_value = new UILabel[] { options.label };

        // Text priority: a non-verbose resource shows only its amount, e.g. Amount 50 gives "x50";
        // a boost shows its display name; anything else, verbose resources included, uses the
        // built description.
        if (m_resource != null && !options.verbose)
            UIHelper.set_text(m_value, string.Format("x{0}", m_resource.Amount));
        else if (m_boost != null)
            UIHelper.set_text(m_value, m_boost.DisplayName);
        else
            UIHelper.set_text(m_value, StringDefinitions.build_description(options.reward));
    }

    /// <summary>
    /// Returns 0 for non-resource rewards; otherwise forwards resource type and amount to
    /// FlyoffManager and returns its result.
    /// </summary>
    public float show_flyoffs()
    {
        if (m_resource == null)
            return 0.0f;

        return MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, m_resource.ResourceType, m_resource.Amount, 0.0f, transform);
    }

    /// <summary>
    /// Sets alpha on every UIWidget under the current display and on the value labels; with no
    /// matching display only the labels change.
    /// </summary>
    public void set_alpha(float alpha_display, float alpha_label)
    {
        GameObject display = get_display();

        if (display != null)
        {
            UIWidget[] widgets = display.GetComponentsInChildren<UIWidget>();

            foreach (UIWidget widget in widgets)
                widget.alpha = alpha_display;
        }

        UIHelper.set_alpha(m_value, alpha_label);
    }

    /// <summary>
    /// Checks in fixed priority: resource, unlock capsule, machine, mission slot, any prize, boost;
    /// a resource type outside the five listed falls through to the later checks, and null is
    /// returned if nothing matches.
    /// </summary>
    GameObject get_display()
    {
        if (m_resource != null)
        {
            if (m_resource.ResourceType == PlayerResourceType.CurrencyLimited)
                return m_display_currency_limited;
            if (m_resource.ResourceType == PlayerResourceType.CurrencyPrimary)
                return m_display_currency_primary;
            if (m_resource.ResourceType == PlayerResourceType.CurrencyPremium)
                return m_display_currency_premium;
            if (m_resource.ResourceType == PlayerResourceType.PrizeWheelSpin)
                return m_display_prize_wheel_spin;
            if (m_resource.ResourceType == PlayerResourceType.XP)
                return m_display_xp;
        }

        if (m_unlock_capsule != null)
        {
            if (m_unlock_capsule.CapsuleType == CapsuleType.Boost)
                return m_display_capsule_boost;
            if (m_unlock_capsule.CapsuleType == CapsuleType.Claw)
                return m_display_capsule_claw;
            if (m_unlock_capsule.CapsuleType == CapsuleType.Resource)
                return m_display_capsule_resource;
        }

        if (m_unlock_machine != null)
            return m_display_machine;

        if (m_unlock_mission != null)
            return m_display_mission_slot;

        if (m_any_prize != null)
            return m_display_any_prize;

        if (m_boost != null)
            return m_display_boost;

        return null;
    }
}
