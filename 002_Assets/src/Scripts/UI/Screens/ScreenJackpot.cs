using UnityEngine;
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// Screen Jackpot.
/// </summary>
public class WidgetJackpot : MonoBehaviour
{
    /// <summary>
    /// Choreographies that are played on display.
    /// </summary>
    [SerializeField]
    private Choreography[] m_choreos_show;

    /// <summary>
    /// Choreographies that are played on dismiss.
    /// </summary>
    [SerializeField]
    private Choreography[] m_choreos_dismiss;

    /// <summary>
    /// Tweens played on display, reversed on dismiss.
    /// </summary>
    [SerializeField]
    private UITweener[] m_tweens_show;

    /// <summary>
    /// The lights sign.
    /// </summary>
    [SerializeField]
    private GameObject m_lights_sign;

    /// <summary>
    /// The lights wheel.
    /// </summary>
    [SerializeField]
    private GameObject m_lights_wheel;

    /// <summary>
    /// The left cannon.
    /// </summary>
    [SerializeField]
    private GameObject m_cannon_left;

    /// <summary>
    /// The right cannon.
    /// </summary>
    [SerializeField]
    private GameObject m_cannon_right;

    /// <summary>
    /// The flyoffs origin.
    /// </summary>
    [SerializeField]
    private Transform m_flyoff_origin;

    /// <summary>
    /// The share button.
    /// </summary>
    [SerializeField]
    private UIButton m_button_share;

    /// <summary>
    /// The dismiss trigger.
    /// </summary>
    [SerializeField]
    private UIEventTrigger m_trigger_dismiss;

    /// <summary>
    /// The total amount label.
    /// </summary>
    [SerializeField]
    private UILabel m_label_amount;

    /// <summary>
    /// The label digit delta per frame.
    /// </summary>
    [SerializeField]
    private float m_label_frame_delta;

    /// <summary>
    /// The delay between light sign flickers.
    /// </summary>
    [SerializeField]
    private float m_delay_light_sign;

    /// <summary>
    /// The delay between light wheel flickers.
    /// </summary>
    [SerializeField]
    private float m_delay_light_wheel;

    /// <summary>
    /// The delay until flyoffs.
    /// </summary>
    [SerializeField]
    private float m_delay_flyoffs;

    /// <summary>
    /// The delay between cannon blasts.
    /// </summary>
    [SerializeField]
    private float m_delay_sound_confetti;

    /// <summary>
    /// The delay until end voice.
    /// </summary>
    [SerializeField]
    private float m_delay_sound_pony;

    /// <summary>
    /// The particle systems.
    /// </summary>
    private ParticleSystem[] m_particle_systems;

    /// <summary>
    /// The tweens light sign.
    /// </summary>
    private UITweener[] m_tweens_light_sign;

    /// <summary>
    /// The m_tweens_light_wheel.
    /// </summary>
    private UITweener[] m_tweens_light_wheel;

    /// <summary>
    /// The m_tweens_cannon_left.
    /// </summary>
    private UITweener[] m_tweens_cannon_left;

    /// <summary>
    /// The m_tweens_cannon_right.
    /// </summary>
    private UITweener[] m_tweens_cannon_right;

    /// <summary>
    /// The display value.
    /// </summary>
    private float m_display_value;

    /// <summary>
    /// The amount.
    /// </summary>
    private int m_amount;

    /// <summary>
    /// Raises the jackpot choreography complete event.
    /// </summary>
    public static event Action on_jackpot_choreography_complete_event;

    /// <summary>
    /// Raises the jackpot dismiss complete event.
    /// </summary>
    public static event Action on_jackpot_dismiss_complete_event;

    /// <summary>
    /// Gets a value indicating whether this <see cref="WidgetJackpot"/> choreography complete.
    /// </summary>
    /// <value><c>true</c> if choreography complete; otherwise, <c>false</c>.</value>
    public bool ChoreographyComplete
    {
        get
        {
            return m_trigger_dismiss.collider.enabled;
        }
    }

    /// <summary>
    /// Show the specified amount.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void show(int amount)
    {
        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(m_button_share, false);
        m_trigger_dismiss.collider.enabled = false;
        m_amount = amount;
        m_label_amount.text = m_amount.ToString("N0");
        UIHelper.play_tweens(m_tweens_cannon_left, true, true);
        UIHelper.play_tweens(m_tweens_cannon_right, true, true);

        foreach (ParticleSystem current in m_particle_systems)
        {
            current.Play();
        }

        foreach (Choreography current2 in m_choreos_show)
        {
            current2.play();
        }

        UIManager.HUDTop.get_widget(PlayerResourceType.CurrencyPremium).pause(-1f);
        UITweener tween = UIHelper.play_tweens(m_tweens_show, true);
        GameHelper.wait_to_call(this, new Action(show_flyoffs), tween.duration + tween.delay + m_delay_flyoffs);
        StartCoroutine(sound_coroutine());
        StartCoroutine(lights_sign_coroutine());
        StartCoroutine(lights_wheel_coroutine());
    }

    /// <summary>
    /// Dismiss this instance.
    /// </summary>
    public void dismiss()
    {
        if (!gameObject.activeSelf || !ChoreographyComplete)
        {
            return;
        }

        m_trigger_dismiss.collider.enabled = false;

        foreach (ParticleSystem current in m_particle_systems)
        {
            current.Stop();
        }

        foreach (Choreography current2 in m_choreos_dismiss)
        {
            current2.play();
        }

        UITweener tween = UIHelper.play_tweens(m_tweens_show, false);
        GameHelper.wait_to_call(this, new Action(on_dismiss_complete), tween.duration + tween.delay);
    }

    /// <summary>
    /// Dismisss complete callback.
    /// </summary>
    private void on_dismiss_complete()
    {
        NGUITools.SetActive(gameObject, false);

        if (on_jackpot_dismiss_complete_event != null)
        {
            on_jackpot_dismiss_complete_event();
        }
    }

    /// <summary>
    /// Show the flyoffs.
    /// </summary>
    private void show_flyoffs()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.BinRareItemAcquired, 0f);
        StartCoroutine(label_coroutine());
        float time = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffPrizeWheelCurrencyPremium>(m_amount, 0f, m_flyoff_origin);
        GameHelper.wait_to_call(this, new Action(on_flyoffs_complete), time);
    }

    /// <summary>
    /// Called when flyoffs complete.
    /// </summary>
    private void on_flyoffs_complete()
    {
        m_trigger_dismiss.collider.enabled = true;
        NGUITools.SetActive(m_button_share, true);
        m_button_share.IsAvailable = true;

        if (on_jackpot_choreography_complete_event != null)
        {
            on_jackpot_choreography_complete_event();
        }
    }

    /// <summary>
    /// Labels the coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    private IEnumerator label_coroutine()
    {
        m_display_value = (float)m_amount;

        while (m_display_value > 0f)
        {
            yield return new WaitForFixedUpdate();

            if (Mathf.FloorToInt(m_display_value) == 0)
            {
                m_display_value = 0f;
            }
            else
            {
                m_display_value -= Mathf.Min(m_label_frame_delta * m_display_value, m_display_value);
            }

            m_label_amount.text = m_display_value.ToString("N0");
        }

        m_label_amount.text = string.Empty;
    }

    /// <summary>
    /// Lights coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    private IEnumerator lights_sign_coroutine()
    {
        int i = 0;

        while (i < m_tweens_light_sign.Length)
        {
            m_tweens_light_sign[i].ResetToBeginning();
            m_tweens_light_sign[i].PlayForward();
            yield return new WaitForSeconds(m_delay_light_sign);
            i++;
        }
    }

    /// <summary>
    /// Lights coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    private IEnumerator lights_wheel_coroutine()
    {
        int i = 0;

        while (i < m_tweens_light_wheel.Length)
        {
            m_tweens_light_wheel[i].ResetToBeginning();
            m_tweens_light_wheel[i].PlayForward();
            yield return new WaitForSeconds(m_delay_light_wheel);
            i++;
        }
    }

    /// <summary>
    /// Sound coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    private IEnumerator sound_coroutine()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.FlyoffPrizeLanding, 0f);
        yield return new WaitForSeconds(m_delay_sound_confetti);

        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.FlyoffPrizeLanding, 0f);
        yield return new WaitForSeconds(m_delay_sound_confetti);

        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.JackpotWin, 0f);
        yield return new WaitForSeconds(m_delay_sound_pony);

        MonoBehaviourSingleton<SoundManager>.Instance.play_prize_sound("ArcadePony03", 0f);
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_tweens_cannon_left = m_cannon_left.GetComponents<UITweener>();
        m_tweens_cannon_right = m_cannon_right.GetComponents<UITweener>();
        m_tweens_light_sign = SortingHelper.get_sorted_component_list<UITweener>(m_lights_sign, false);
        m_tweens_light_wheel = SortingHelper.get_sorted_component_list<UITweener>(m_lights_wheel, false);
        m_particle_systems = GetComponentsInChildren<ParticleSystem>();
        NGUITools.SetActive(gameObject, false);
    }
}
