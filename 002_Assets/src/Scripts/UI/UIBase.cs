/*
 * Base for UI screens. It handles show and dismiss, an optional world pause, an input lock counted
 * by requesting GameObjects, a countdown timer and a Facebook feed post that logs in first when
 * needed. show and dismiss update state, then call the virtual on_show_start or on_dismiss_start,
 * which reach on_show_complete or on_dismiss_complete through GameHelper.wait_to_call. Awake
 * caches particle systems and subscribes to login, save-load and interstitial ad events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBase : MonoBehaviour
{
    #region Properties

    public bool IsFacebookPostPending { get; private set; }
    public bool IsShowing { get; private set; }
    /// <summary>
    /// Reading this first purges stale requesters, which can turn the buttons back on as a side
    /// effect.
    /// </summary>
    public bool InputDisabled
    {
        get
        {
            validate_disable_input_requests();
            return m_disable_input_requests.Count > 0 || !IsShowing;
        }
    }

    #endregion
    #region Public

    public void show()
    {
        // A show is refused until on_dismiss_complete clears the flag, since that method
        // deactivates the object and would otherwise hide the reshown screen.
        if (IsShowing || m_dismiss_in_progress)
        {
            return;
        }
        IsShowing = true;
        NGUITools.SetActive(gameObject, true);
        if (m_pauses_world)
        {
            Main.pause_world(this);
        }
        on_show_start();
    }
    public void dismiss()
    {
        if (!IsShowing)
        {
            return;
        }
        IsShowing = false;
        m_dismiss_in_progress = true;
        if (m_pauses_world)
        {
            Main.unpause_world(this);
        }
        on_dismiss_start();
    }

    /// <summary>
    /// Refused while any requester holds the lock. It returns true even when the screen was not
    /// showing and dismiss did nothing.
    /// </summary>
    public virtual bool navigate_backwards()
    {
        validate_disable_input_requests();
        if (m_disable_input_requests.Count > 0)
        {
            return false;
        }
        dismiss();
        return true;
    }

    public virtual bool on_web_redirect_complete(int points = 0)
    {
        return false;
    }

    public void validate_disable_input_requests()
    {
        if (m_disable_input_requests.Count == 0)
        {
            return;
        }
        // Destroyed objects compare equal to null in Unity, so they are dropped first and the
        // activeInHierarchy check never touches them.
        m_disable_input_requests.RemoveAll(delegate(GameObject x)
        {
            return x == null;
        });
        m_disable_input_requests.RemoveAll(delegate(GameObject x)
        {
            return !x.activeInHierarchy;
        });
        // This is reached only when the list was non-empty on entry and purging emptied it.
        if (m_disable_input_requests.Count == 0)
        {
            toggle_all_buttons_available(true);
            toggle_additional_input(true);
        }
    }
    public void disable_input(MonoBehaviour requester)
    {
        if (requester != null)
        {
            disable_input(requester.gameObject);
        }
    }
    public void disable_input(GameObject requester)
    {
        // Requests are ignored while this screen's object is inactive. A duplicate is ignored, so
        // each GameObject counts once and one enable_input releases it.
        if (requester == null || !gameObject.activeSelf || m_disable_input_requests.Contains(requester))
        {
            return;
        }
        m_disable_input_requests.Add(requester);
        // Only the first requester switches input off. For example, A then B disable, so buttons
        // go off at A; enabling A leaves count 1, and enabling B turns them back on.
        if (m_disable_input_requests.Count == 1)
        {
            toggle_all_buttons_available(false);
            toggle_additional_input(false);
        }
    }
    public void enable_input(MonoBehaviour requester)
    {
        if (requester != null)
        {
            enable_input(requester.gameObject);
        }
    }
    public void enable_input(GameObject requester)
    {
        if (requester == null || !gameObject.activeSelf || !m_disable_input_requests.Contains(requester))
        {
            return;
        }
        m_disable_input_requests.Remove(requester);
        if (m_disable_input_requests.Count == 0)
        {
            toggle_all_buttons_available(true);
            toggle_additional_input(true);
        }
    }
    public void enable_input(MonoBehaviour requester, float delay)
    {
        enable_input(requester.gameObject, delay);
    }
    /// <summary>
    /// The callback is scheduled on the UIManager singleton rather than this component.
    /// enable_input still does nothing if this screen is inactive when it runs.
    /// </summary>
    public void enable_input(GameObject requester, float delay)
    {
        GameHelper.wait_to_call(MonoBehaviourSingleton<UIManager>.Instance, delegate
        {
            enable_input(requester);
        }, delay);
    }

    #endregion

    #region Protected

    protected List<GameObject> m_disable_input_requests = new List<GameObject>();

    protected virtual void toggle_additional_input(bool available) { }
    protected virtual void on_show_start()
    {
        GameHelper.wait_to_call(this, on_show_complete);
    }
    protected virtual void on_dismiss_start()
    {
        GameHelper.wait_to_call(this, on_dismiss_complete);
    }
    protected virtual void on_show_complete() { }
    /// <summary>
    /// All locks are cleared unconditionally, so requesters that never called enable_input do not
    /// carry over into the next show.
    /// </summary>
    protected virtual void on_dismiss_complete()
    {
        m_seconds = 0.0f;
        m_dismiss_in_progress = false;
        m_disable_input_requests.Clear();
        toggle_all_buttons_available(true);
        toggle_additional_input(true);
        NGUITools.SetActive(gameObject, false);
    }

    private void toggle_all_buttons_available(bool available)
    {
        if (m_buttons == null)
        {
            // The cache is filled once and includes inactive children. Buttons added under this
            // object later are not toggled.
            m_buttons = GetComponentsInChildren<UIButton>(true);                
        }
        foreach (UIButton button in m_buttons)
        {
            button.IsAvailable = available;
        }
    }

    protected void try_post_to_feed()
    {
        if (!NetworkStateManager.isConnected)
        {
            MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
            return;
        }
        // The flag is set before a possible login, so the login listener knows a post is still
        // wanted.
        IsFacebookPostPending = true;
        if (GCFacebookManager.Instance.IsLoggedIn)
        {
            post_to_feed(string.Empty, string.Empty, string.Empty, FeedPostType.LevelUp);
        }
        else
        {
            GCFacebookManager.on_login_complete_event += on_facebook_login_complete_listener;
            GCFacebookManager.Instance.login();
        }
    }
    protected virtual void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
    {
        MonoBehaviourSingleton<SocialManager>.Instance.post_to_feed(picture_name, post_name, description, type);
        IsFacebookPostPending = false;
    }

    protected IEnumerator timer_coroutine()
    {
        // A non-zero value means a countdown is already running, so a second start exits.
        // on_timer_complete and on_dismiss_complete reset it to zero.
        if (m_seconds != 0.0f)
        {
            yield break;
        }
        fetch_seconds();
        // For example, with fetch_seconds setting 1.0 and a poll rate of 0.5, the label shows the
        // time for 0.5 and then 0.0, with one more wait before on_timer_complete. If fetch_seconds
        // leaves zero, the loop is skipped.
        while (m_seconds > 0.0f)
        {
            m_seconds -= UIManager.TIMER_POLL_RATE;
            m_label_timer.text = StringDefinitions.build_timer(m_seconds);
            yield return new WaitForSeconds(UIManager.TIMER_POLL_RATE);
        }
        yield return new WaitForSeconds(UIManager.TIMER_POLL_RATE);
        on_timer_complete();
    }

    protected virtual void on_timer_complete()
    {
        m_seconds = 0.0f;
    }
    protected virtual void fetch_seconds() { }

    protected virtual void on_login_listener()
    {
        fetch_seconds();
    }

    /// <summary>
    /// The screen is its own requester, so an ad shown while this object is inactive adds no lock.
    /// </summary>
    private void on_interstitial_displayed_listener()
    {
        disable_input(this);
    }
    private void on_interstitial_dismissed_listener()
    {
        enable_input(this);
    }

    private void on_facebook_login_complete_listener()
    {
        // Unsubscribing first makes this a one-shot handler per try_post_to_feed call.
        GCFacebookManager.on_login_complete_event -= on_facebook_login_complete_listener;
        if (!IsFacebookPostPending)
        {
            return;
        }
        post_to_feed(string.Empty, string.Empty, string.Empty, FeedPostType.LevelUp);
    }

    protected virtual void on_load_game_state_finished_listener(bool success) { }
    protected virtual void setup_listeners()
    {
        Main.on_login_event += on_login_listener;
        SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
        AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
        AdSystem.OnInterstitialDismissedEvent += on_interstitial_dismissed_listener;
    }
    protected virtual void Awake()
    {
        m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
        setup_listeners();
    }

    #endregion

    #region Private

    [SerializeField]
    private bool m_pauses_world;

    [SerializeField]
    private UILabel m_label_timer;

    protected ParticleSystem[] m_particle_systems;
    protected float m_seconds;

    private UIButton[] m_buttons;
    /// <summary>
    /// This is set by dismiss and cleared in on_dismiss_complete. It blocks show in between.
    /// </summary>
    private bool m_dismiss_in_progress;

    #endregion
}
