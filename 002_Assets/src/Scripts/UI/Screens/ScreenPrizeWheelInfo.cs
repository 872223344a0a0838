using UnityEngine;
using System;

/// <summary>
/// Widget prize wheel info.
/// </summary>
public class WidgetPrizeWheelInfo : MonoBehaviour
{
    /// <summary>
    /// The button spin free.
    /// </summary>
    [SerializeField]
    private UIButton m_button_spin_free;

    /// <summary>
    /// The button spin purchase.
    /// </summary>
    [SerializeField]
    private UIButton m_button_spin_purchase;

    /// <summary>
    /// The tween panel.
    /// </summary>
    [SerializeField]
    private UITweener m_tween_panel;

    /// <summary>
    /// The premium currency label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_currency_premium;

    /// <summary>
    /// The limited currency 00 label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_currency_limited_00;

    /// <summary>
    /// The limited currency 01 label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_currency_limited_01;

    /// <summary>
    /// The limited currency 02 label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_currency_limited_02;

    /// <summary>
    /// The spint cost label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_spint_cost;

    /// <summary>
    /// The free spins label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_free_spins;

    /// <summary>
    /// Indices on brief text.
    /// </summary>
    [SerializeField]
    private bool m_brief_text;

    /// <summary>
    /// Gets the Transform of the spin button.
    /// </summary>
    /// <value>The free / purchase spin button transform.</value>
    public Transform TransformButtonSpin
    {
        get
        {
            if (m_button_spin_purchase.gameObject.activeSelf)
            {
                return m_button_spin_purchase.transform;
            }

            return m_button_spin_free.transform;
        }
    }

    /// <summary>
    /// Gets the duration of the tweens.
    /// </summary>
    /// <value>The duration of the tween.</value>
    public float TweenDuration
    {
        get
        {
            return m_tween_panel.duration;
        }
    }

    /// <summary>
    /// Show the specified cost_per_spin.
    /// </summary>
    /// <param name="cost_per_spin">Cost per spin.</param>
    public void show(int cost_per_spin)
    {
        NGUITools.SetActive(gameObject, true);

        m_label_free_spins.text = StringDefinitions.build_description(PlayerResourceType.PrizeWheelSpin, m_brief_text);
        m_label_currency_limited_00.text = MonoBehaviourSingleton<PrizeWheelLogic>.Instance.get_quantity(PrizeWheelSlotType.CurrencyLimited00).ToString("N0");
        m_label_currency_limited_01.text = MonoBehaviourSingleton<PrizeWheelLogic>.Instance.get_quantity(PrizeWheelSlotType.CurrencyLimited01).ToString("N0");
        m_label_currency_limited_02.text = MonoBehaviourSingleton<PrizeWheelLogic>.Instance.get_quantity(PrizeWheelSlotType.CurrencyLimited02).ToString("N0");
        m_label_currency_premium.text = MonoBehaviourSingleton<PrizeWheelLogic>.Instance.get_quantity(PrizeWheelSlotType.CurrencyPremium).ToString("N0");
        m_label_spint_cost.text = cost_per_spin.ToString();

        int num_free_spins = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.PrizeWheelSpin);
        NGUITools.SetActive(m_button_spin_purchase, num_free_spins == 0);
        NGUITools.SetActive(m_button_spin_free, num_free_spins > 0);

        m_tween_panel.PlayForward();
    }

    /// <summary>
    /// Dismiss this instance.
    /// </summary>
    public void dismiss()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        m_tween_panel.PlayReverse();
        GameHelper.wait_to_call(this, new Action(() => { NGUITools.SetActive(gameObject, false); }), m_tween_panel.duration);
    }
}
