/*
 * Decides which loot to spawn next: first between prizes and capsules by category utility, then,
 * for capsules, among the resource, boost and claw types that are unlocked. A mystery-reward
 * capsule overrides that choice once a persisted grab countdown reaches zero, the type is unlocked
 * and none is already spawned. The countdown is stored through SaveSystem and counted down by
 * grab-attempt events. It is rolled again when a mystery reward is handed out, when a purchase
 * succeeds and when a rewarded ad grants a positive amount. Awake must run before
 * request_random_loot, because it builds the category array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpawnLogic : MonoBehaviour
{
    [Serializable]
    private class Category : IUtilityObject
	{
        [SerializeField]
        private float m_utility = 0.0f;

        public virtual float Utility
		{
			get
			{
				return m_utility;
			}
		}
	}

    [Serializable]
    private class PrizeCategory : Category
    {
        [SerializeField]
        private float m_utility_low_prize_to_capsule_ratio = 0.0f;

        [SerializeField]
        private float m_low_prize_to_capsule_ratio_threshold = 0.0f;

        public override float Utility
        {
            get
            {
                // Mathf.Lerp clamps its factor, so utility slides from the low-ratio value when
                // there are no prizes to the base utility once prizes per capsule reach the
                // threshold.
                return Mathf.Lerp(m_utility_low_prize_to_capsule_ratio, base.Utility, get_normalized_low_prize_to_capsule_ratio());
            }
        }

        private float get_normalized_low_prize_to_capsule_ratio()
        {
            List<WorldObject> spawned_objects = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects;
            float num_prizes = 0.0f;
            float num_capsules = 0.0f;
            
            for (int i = 0; i < spawned_objects.Count; i++)
            {
                if (spawned_objects[i].LootReference is LootPrize)
                {
                    num_prizes++;
                }

                if (spawned_objects[i].LootReference is LootCapsule)
                {
                    num_capsules++;
                }
            }
            
            // With no capsules spawned, the ratio counts as fully met and gives the base utility.
            if (num_capsules == 0.0f)
            {
                return 1.0f;
            }
            
            // With a threshold of 2, one prize and two capsules give 0.5 / 2 = 0.25.
            return Mathf.Lerp(0.0f, 1.0f, (num_prizes / num_capsules) / m_low_prize_to_capsule_ratio_threshold);
        }
    }
    
    private readonly static string GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY = "SpawnLogic::GrabsUntilCapsuleMysteryReward";
    
    #region Mechanic
    [SerializeField]
	private PrizeCategory m_prizes = null;

	[SerializeField]
	private Category m_capsules = null;

	[SerializeField]
	private Category m_boosts = null;

	[SerializeField]
	private Category m_claws = null;

	[SerializeField]
	private Category m_resources = null;
	#endregion

	private Category[] m_main_categories = null;
	
	public int GrabsUntilCapsuleMysteryReward
	{
		get
		{
			// Reads 0 when the key is absent, which would count as due, so on_world_setup seeds
			// the key when it is missing.
			return SaveSystem.get_int(SpawnLogic.GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY, 0);
		}

		private set
		{
			SaveSystem.set_int(SpawnLogic.GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY, value);
		}
	}
	
	public void on_world_setup()
	{
		// Only a missing key starts a new roll, so a countdown saved in an earlier session carries
		// on.
		if (!SaveSystem.has_key(SpawnLogic.GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY, SaveKeyType.Other))
		{
			reset_capsule_mystery_reward_tracker();
		}
	}
	
	public LootBase request_random_loot()
	{
		Category random_category = UtilityHelper.get_random_object<Category>(m_main_categories);
		
		if (random_category == m_prizes)
		{
			return MonoBehaviourSingleton<PrizeManager>.Instance.get_random_current_prize();
		}
		
		if (random_category == m_capsules)
		{
			return get_random_capsule();
		}
		
		// Reached if the helper returns a category that is neither prizes nor capsules.
		return null;
	}

	public LootCapsule get_random_capsule()
	{
        if (ready_for_capsule_mystery_reward())
        {
			return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleMysteryReward>();
		}
		
		// Determine the type of capsule to spawn.
		List<Category> eligible_capsule_categories = new List<Category>();
		
		if (MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Resource))
		{
			eligible_capsule_categories.Add(m_resources);
		}
		
		if (MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Boost))
		{
			eligible_capsule_categories.Add(m_boosts);
		}
		
		if (MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Claw))
		{
			eligible_capsule_categories.Add(m_claws);
		}
		
		// With no capsule type unlocked, nothing is spawned.
		if (eligible_capsule_categories.Count <= 0)
		{
			return null;
		}
		
		Category random_category = UtilityHelper.get_random_object<Category>(eligible_capsule_categories);
		
		if (random_category == m_resources)
		{
			return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleResource>();
		}
	
		if (random_category == m_boosts)
		{
			return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleBoost>();
		}
		
		if (random_category == m_claws)
		{
			return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleClaw>();
		}
		
		return null;
	}

	#region Deprecated
	public LootBase request_random_loot<T>() where T : LootBase
	{
		if (typeof(T) == typeof(LootPrize))
		{
			return MonoBehaviourSingleton<PrizeManager>.Instance.get_random_current_prize();
		}
		
		if (typeof(T) == typeof(LootCapsule))
		{
			return get_random_capsule();
		}
		
		return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<T>();
	}
	#endregion
	
	/// <summary>
	/// The checks run in order, and the tracker is reset only when all of them pass. Asking this
	/// question therefore consumes the due reward and starts the next countdown.
	/// </summary>
	private bool ready_for_capsule_mystery_reward()
	{
		if (!MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.MysteryReward))
		{
			return false;
		}
		
		if (MonoBehaviourSingleton<WorldObjectFactory>.Instance.is_spawned<LootCapsuleMysteryReward>(true))
		{
			return false;
		}
		
		if (GrabsUntilCapsuleMysteryReward > 0)
		{
			return false;
		}

        reset_capsule_mystery_reward_tracker();
		
		return true;
	}

    /// <summary>
    /// Rolls the next countdown, and each step saves the value. For example, a default of 20, a
    /// decline step of 5 and NumDeclineVideo of 2 give 30. A random factor of -0.05 adds (int)-1.5
    /// = -1, giving 29, and clamping to 10..40 keeps 29. If the mystery reward unlocks at 50 grabs
    /// and 45 have been made, 5 more are added, giving 34. That last term comes after the clamp, so
    /// the result can exceed the maximum.
    /// </summary>
    private void reset_capsule_mystery_reward_tracker()
	{
		GrabsUntilCapsuleMysteryReward = ABVariables.CAPSULE_MYSTERY_REWARD_GRABS_DEFAULT.Value + ABVariables.CAPSULE_MYSTERY_REWARD_GRABS_DECLINE_STEP.Value * LootCapsuleMysteryReward.NumDeclineVideo;
		GrabsUntilCapsuleMysteryReward += (int)(GrabsUntilCapsuleMysteryReward * UnityEngine.Random.Range(-ABVariables.CAPSULE_MYSTERY_REWARD_GRAB_VARIANCE.Value, ABVariables.CAPSULE_MYSTERY_REWARD_GRAB_VARIANCE.Value));
		GrabsUntilCapsuleMysteryReward = UnityEngine.Mathf.Clamp(GrabsUntilCapsuleMysteryReward, ABVariables.CAPSULE_MYSTERY_REWARD_GRABS_MIN.Value, ABVariables.CAPSULE_MYSTERY_REWARD_GRABS_MAX.Value);
        GrabsUntilCapsuleMysteryReward += UnityEngine.Mathf.Max(0, System.Array.Find<CapsuleLock>(MonoBehaviourSingleton<CapsuleManager>.Instance.CapsuleLocks, x => x.CapsuleType == CapsuleType.MysteryReward).UnlockGrabs - Statistics.NumGrabAttempts);
	}
    
    private void on_grab_attempts_changed_listener(int delta)
	{
		// The countdown never drops below zero, so a large delta simply leaves the reward due.
		GrabsUntilCapsuleMysteryReward = UnityEngine.Mathf.Max(0, GrabsUntilCapsuleMysteryReward - delta);
	}

    private void on_purchase_successful_listener(IAPOffer offer)
    {
        reset_capsule_mystery_reward_tracker();
    }

    private void on_incentivized_completed_listener(ref RewardGrantedInfo info)
    {
        // Ads from providers whose name contains the checked substring, and grants with a zero
        // amount, leave the countdown alone.
        if (!info.m_provider_name.Contains("Tapjoy")
            && info.m_reward_amount > 0)
        {
            reset_capsule_mystery_reward_tracker();
        }
    }

    private void Awake()
    {
        m_main_categories = new Category[]
        {
            m_prizes,
            m_capsules
        };

        // These static events are subscribed here so the countdown follows grabs, purchases and ad
        // rewards.
        Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
        IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
        AdSystem.OnRewardGrantedEvent += on_incentivized_completed_listener;
    }
}
