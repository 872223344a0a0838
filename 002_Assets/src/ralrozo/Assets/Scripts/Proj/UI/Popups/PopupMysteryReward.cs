/*
 * Shows a mystery capsule reward taken from PendingLootEventData: the reward is hidden behind a
 * silhouette while a box choreography flies from the loot's screen position to the reward icon,
 * and input is re-enabled only once that flight ends and the reward is revealed. From there the
 * player either requests the reward, which dismisses the popup and starts a video web redirect
 * whose positive result activates the reward, or declines it, which declines the capsule. Both
 * choices are reported through static events carrying the current Reward, which may be null.
 */
using System;
using UnityEngine;

public class PopupMysteryReward : PopupBase
{
    public static event Action<RewardBase> on_mystery_reward_requested_event;
    public static event Action<RewardBase> on_mystery_reward_declined_event;

    [SerializeField]
    private UISprite m_silhouette = null;

    [SerializeField]
    private UILabel m_label_reward = null;

    [SerializeField]
    private ParticleSystem[] m_particle_systems_box = null;

    [SerializeField]
    private Choreography m_choreography_box = null;

    [SerializeField]
    private Transform m_widget_reward_attach = null;

    private WidgetRewardIcon m_widget_reward_icon = null;

    /// <summary>
    /// A value equal to a freshly constructed LootEventData means nothing is pending;
    /// show_if_pending resets it to that after showing, so each pending loot shows once.
    /// </summary>
    public static LootEventData PendingLootEventData { get; set; }
    private LootCapsuleMysteryReward m_capsule = null;
    private LootEventData m_loot_event_data = new LootEventData();

    /// <summary>
    /// First reward in the capsule, or null when there is no capsule or it holds no rewards.
    /// </summary>
    public RewardBase Reward
    {
        get
        {
            if (m_capsule == null || m_capsule.Rewards.Count == 0) { return null; }
            return m_capsule.Rewards[0];
        }
    }

    public static bool show_if_pending()
    {
        if (PendingLootEventData.Equals(new LootEventData()) ||
            MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
            MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        {
            return false;
        }

        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMysteryReward>().show();
        PendingLootEventData = new LootEventData();

        return true;
    }

    /// <summary>
    /// Returns true only when the redirect earned points and a reward is still available.
    /// </summary>
    public override bool on_web_redirect_complete(int points)
    {
        //successful redirect
        if (points > 0 && Reward != null)
        {
            // The listener is attached only while activate runs, so only resource changes raised
            // by this reward queue the resource offer popup.
            PlayerResource.on_resource_changed_event += on_player_resource_changed_listener;
            Reward.activate();
            PlayerResource.on_resource_changed_event -= on_player_resource_changed_listener;

            return true;
        }

        return false;
    }

    public void on_request_click()
    {
        // m_capsule is kept on dismiss, so Reward can still be read below and when the redirect
        // completes.
        dismiss();

        MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.CapsuleMysteryReward);

        //track the event
        if (on_mystery_reward_requested_event != null)
        {
            on_mystery_reward_requested_event(Reward);
        }
    }

    public void on_decline_click()
    {
        //track the event
        if (on_mystery_reward_declined_event != null)
        {
            on_mystery_reward_declined_event(Reward);
        }

        // The decline event is raised before the capsule is cleared so listeners still receive the
        // reward.
        m_capsule.decline();

        m_capsule = null;

        dismiss();
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        // Input stays off until on_choreography_finished_listener reveals the reward.
        disable_input(this);

        //store the loot event data now for use later during flyoffs
        m_loot_event_data = PendingLootEventData;

        //check for a sane loot.
        m_capsule = m_loot_event_data.loot as LootCapsuleMysteryReward;
        // Loot that is not a mystery capsule closes the popup at once.
        if (m_capsule == null)
        { dismiss(); return; }

        // The icon is instantiated once and reused on later shows.
        if (m_widget_reward_icon == null)
        {
            m_widget_reward_icon = UIPrefabReferences.instantiate<WidgetRewardIcon>(m_widget_reward_attach);
        }

        m_widget_reward_icon.popuplate(new WidgetRewardIcon.Options
        {
            reward = Reward,
            verbose = true,
            label = m_label_reward,
        });

        //hide the reward contents
        hide_reward();

        //do a choreography to draw the user's attention to what they won then reveal the Reward
         this.wait_to_call(play_choreography, m_show_tweens.get_tween_duration(), false);
    }

    public override bool navigate_backwards()
    {
        // Going back counts as declining the reward whenever the base popup accepts the
        // navigation.
        if (base.navigate_backwards())
        {
            on_decline_click();
            return true;
        }

        return false;
    }

    private void hide_reward()
    {
        NGUITools.SetActive(m_silhouette, true);
        NGUITools.SetActive(m_label_reward, false);
        NGUITools.SetActive(m_widget_reward_icon, false);
    }

    private void reveal_reward()
    {
        NGUITools.SetActive(m_silhouette, false);
        NGUITools.SetActive(m_label_reward, true);
        NGUITools.SetActive(m_widget_reward_icon, true);
    }

    private void on_flyoffs_complete()
    {
        m_capsule = null;
        dismiss();
    }

    private void play_choreography()
    {

        // end_moves keeps the path's end following the icon transform while the box flies.
        BezierPath.Options bezier_options = new BezierPath.Options
        {
            start = m_loot_event_data.screen_position,
            end = m_widget_reward_icon.transform,
            end_moves = true,
        };

        bezier_options.on_finished_event += on_choreography_finished_listener;

        m_choreography_box.play(new Choreography.Options
        {
            bezier_options = bezier_options,
        });

    }

    private void on_choreography_finished_listener()
    {
        reveal_reward();

        NGUITools.SetActive(m_choreography_box, false);

        // Only the first particle system is moved onto the icon before the whole set plays.
        m_particle_systems_box[0].transform.position = m_widget_reward_icon.transform.position;
        m_particle_systems_box.play_particles();

        enable_input(this);
    }

    void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
    {
        // The change's delta, not the new total, becomes the amount the resource offer popup
        // reports as earned.
        PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options()
        {
            success = true,
            resource_type = resource_type,
            amount = delta,
        };
    }
}
