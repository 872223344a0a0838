/*
 * Shows a boost's state and countdown on a UI widget, and plays effects when boosted loot arrives.
 * show stores the boost, sets the active display and restarts a coroutine that refreshes the timer
 * label until the boost runs out. Awake subscribes to static loot-acquired and flyoff-dismiss
 * events, and OnDestroy unsubscribes. Boosted currency and XP gains start flyoffs at the icon. A
 * dismissed boost flyoff of the matching type plays the child particle systems, which are switched
 * off again after their duration.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class WidgetBoost : MonoBehaviour
{
	[SerializeField] private BoostType m_default_boost_type;
	[SerializeField] private Transform m_transform_icon;
	[SerializeField] private GameObject m_display_active;
	[SerializeField] private UILabel m_timer;
	[SerializeField] private TweenScale m_tween_timer;
	/// <summary>
	/// Seconds remaining below which the timer tween starts to pulse.
	/// </summary>
	[SerializeField] private float m_timer_threshold;
	/// <summary>
	/// Filled in Awake, inactive children included, so particles that start hidden are still found.
	/// </summary>
	private ParticleSystem[] m_particle_systems;

	public Boost Boost
	{
		get; private set;
	}

	public BoostType DefaultBoostType
	{
		get{ return m_default_boost_type; }
	}

	public Transform TransformIcon
	{
		get{ return m_transform_icon; }
	}

	public void show(Boost boost)
	{
		Boost = boost;
		
		NGUITools.SetActive(m_display_active, boost.IsActive);

		// Stopping first keeps a single timer loop running, so a second call to show replaces the
		// old countdown instead of adding another loop that writes the same label.
		StopAllCoroutines();
		StartCoroutine(boost_timer_coroutine());
	}

	public void on_click()
	{
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.Boosts);
	}

	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		// Loot is ignored while the widget is hidden, has no boost, or the boost has expired.
		if(!m_display_active.activeInHierarchy || Boost == null || Boost.TimeRemaining == 0f)
		{
			return;
		}

		// Mission rewards and prize wheel loot never get boost flyoffs.
		if(loot_event_data.acquisition_type == AcquisitionType.MissionReward ||
		   loot_event_data.acquisition_type == AcquisitionType.PrizeWheel)
		{
			return;
		}

		var loots = loot_event_data.rewards.OfType<RewardResourceBin>().ToList();

		RewardResourceBin currency = null;
		RewardResourceBin xp = null;

		// currency ends up holding the last currency bin in the loop, whether or not the boost
		// applies to it.
		foreach(RewardResourceBin resource in loots)
		{
			if(resource.ResourceType == PlayerResourceType.CurrencyLimited ||
			   resource.ResourceType == PlayerResourceType.CurrencyPremium ||
			   resource.ResourceType == PlayerResourceType.CurrencyPrimary)
			{
				currency = resource;
			}

			if(!does_boost_benefit_resource(resource))
			{
				continue;
			}

			if(resource.ResourceType == PlayerResourceType.XP)
			{
				xp = resource;
				continue;
			}

			// The boosted share is Amount minus PreBoostAmount, taken from the currency bin set
			// earlier in the loop, so Amount 150 with PreBoostAmount 100 gives a flyoff of 50.
			var loot_gained = currency.Amount - currency.PreBoostAmount;

			if(currency.ResourceType == PlayerResourceType.CurrencyLimited)
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBoostCurrencyLimited>(loot_gained, 0f, TransformIcon);
			}
			else if(currency.ResourceType == PlayerResourceType.CurrencyPrimary)
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBoostCurrencyPrimary>(loot_gained, 0f, TransformIcon);
			}
			else if(currency.ResourceType == PlayerResourceType.CurrencyPremium)
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBoostCurrencyPremium>(loot_gained, 0f, TransformIcon);
			}
		}

		if(xp != null)
		{
			// Determine the duration the XP flyoff has to wait before animating. Note that if the currency flyoff began,
			// it will jump the queue as a flyoff without a delay, so we don't need to account for that flyoff here.
			float flyoff_delay = 0f;

			// The XP flyoff waits for the base bin flyoff; with no currency, only a LootPrize adds
			// a delay, the duration of one prize flyoff.
			if(currency == null)
			{
				flyoff_delay += loot_event_data.loot is LootPrize ? MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffBinPrize>(1) : 0f;
			}
			else if(currency.ResourceType == PlayerResourceType.CurrencyLimited)
			{
				flyoff_delay += MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffBinCurrencyLimited>(currency.PreBoostAmount);
			}
			else if(currency.ResourceType == PlayerResourceType.CurrencyPrimary)
			{
				flyoff_delay += MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffBinCurrencyPrimary>(currency.PreBoostAmount);
			}
			else if(currency.ResourceType == PlayerResourceType.CurrencyPremium)
			{
				flyoff_delay += MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffBinCurrencyPremium>(currency.PreBoostAmount);
			}

			MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffBoostXP>(xp.Amount - xp.PreBoostAmount, flyoff_delay, TransformIcon);
		}
	}

	/// <summary>
	/// Returns true only when both values exist, the type can be multiplied, and the boost is a
	/// ResourceMultiplier.
	/// </summary>
	private bool does_boost_benefit_resource(RewardResourceBin resource)
	{
		if(resource == null || Boost == null)
		{
			return false;
		}

		// Only consumable resources can be multiplied.
		if(!BoostManager.can_be_multiplied(resource.ResourceType))
		{
			return false;
		}

		// Only multiply resources if this is the ResourceMultiplier boost type.
		return Boost.BoostType == BoostType.ResourceMultiplier;
	}

	private IEnumerator boost_timer_coroutine()
	{
		// TimeRemaining is read again on each pass, every half second, so outside changes to the
		// boost show on the label.
		while(Boost != null && Boost.TimeRemaining > 0f)
		{
			m_timer.text = StringDefinitions.build_timer(Boost.TimeRemaining);

			// The enabled check stops the tween from restarting on every tick once it is running.
			if(Boost.TimeRemaining < m_timer_threshold && !m_tween_timer.enabled)
			{
				m_tween_timer.ResetToBeginning();
				m_tween_timer.PlayForward();
			}

			yield return new WaitForSeconds(0.5f);
		}

		// Reached when the boost expires or is cleared: the label shows zero, the tween is reset
		// and stopped, and the active display is hidden.
		m_timer.text = StringDefinitions.build_timer(0f);

		m_tween_timer.ResetToBeginning();
		m_tween_timer.enabled = false;

		NGUITools.SetActive(m_display_active, false);
	}

	private void on_flyoff_dismiss_listener(FlyoffBase flyoff)
	{
		if(Boost == null)
		{
			return;
		}

		FlyoffBinBoost flyoff_boost = flyoff as FlyoffBinBoost;

		// Only a boost flyoff whose type matches the shown boost triggers particles.
		if(flyoff_boost == null || flyoff_boost.BoostType != Boost.BoostType)
		{
			return;
		}

		NGUITools.SetActive(m_particle_systems, true);

		// The returned time schedules on_particles_complete, which turns the systems off again.
		float wait_time = UIHelper.play_particles(m_particle_systems);

		GameHelper.wait_to_call(this, on_particles_complete, wait_time);
	}

	private void on_particles_complete()
	{
		NGUITools.SetActive(m_particle_systems, false);
	}

	#region MonoBehaviour

	private void Awake()
	{
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);

		// These are static events, so OnDestroy must remove both handlers or the events would keep
		// calling a destroyed widget.
		FlyoffBase.on_dismiss_event += on_flyoff_dismiss_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
	}

	private void OnDestroy()
	{
		FlyoffBase.on_dismiss_event -= on_flyoff_dismiss_listener;
		LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
	}

	#endregion
}
