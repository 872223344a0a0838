/*
 * Singleton that plays the claw game without input until it is stopped. start disables the
 * joystick, subscribes to claw, rope, collection, popup, tutorial and quit events, and polls every
 * POLL_RATE seconds while no screen, popup or tutorial is active. Each poll or event can trigger a
 * selection: the current AI mode picks a target, and the rope is centered on it. Once the rope
 * reports it is centered, the grab is pressed, refilling currency or stopping when the cost cannot
 * be paid. In PortalMode the target is instead moved to the grip detector and the cost is deducted
 * directly. m_selecting stops selections from overlapping, and stop removes every subscription
 * that start added.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ClawAutomation : MonoBehaviourSingleton<ClawAutomation>
{
	private const float POLL_RATE = 0.2f;
	private const float SELECT_DELAY = 0.2f;
	/// <summary>
	/// After this many consecutive failed grips, min-max selection tries a random object first.
	/// </summary>
	private const int MIN_MAX_FAIL_LIMIT = 3;

	[SerializeField]
	[Range(0.1f, 10.0f)]
	private float m_delay_popup_dismiss;

	[SerializeField]
	[Range(0.1f, 10.0f)]
	private float m_delay_screen_dismiss;

	[SerializeField]
	[Range(0.1f, 10.0f)]
	private float m_delay_tutorial_dismiss;

	/// <summary>
	/// Fraction of CollectAmount at or below which min-max selection goes for resource capsules.
	/// </summary>
	[Range(0.01f, 1.0f)]
	[SerializeField]
	private float m_currency_limited_percent_check;

	private WorldObject m_target;
	/// <summary>
	/// Counts failed grips since the last collected object; it is reset on start and on every
	/// collection.
	/// </summary>
	private int m_consecutive_fails;
	private bool m_ai_min_max;
	private bool m_ai_prizes;
	/// <summary>
	/// True while a selection coroutine is running; later triggers during that time are dropped.
	/// </summary>
	private bool m_selecting;

	public bool Active { get; private set; }

	public bool Guarantee { get; set; }

	public bool RefillOnEmpty { get; set; }

	public bool DismissUI { get; set; }

	public bool PortalMode { get; set; }

	public bool AIRandom
	{
		get { return !m_ai_min_max && !m_ai_prizes; }
		// Setting either value clears both flags, which selects random mode.
		set
		{
			m_ai_min_max = false;
			m_ai_prizes = false;
		}
	}

	public bool AIMinMax
	{
		get { return m_ai_min_max; }
		// Setting false does not clear both flags: it switches to prize mode. AIPrizes mirrors
		// this and switches to min-max mode.
		set
		{
			m_ai_min_max = value;
			m_ai_prizes = !value;
		}
	}

	public bool AIPrizes
	{
		get { return m_ai_prizes; }
		set
		{
			m_ai_prizes = value;
			m_ai_min_max = !value;
		}
	}

	public void start()
	{
		// Prevents a second start from subscribing every listener twice.
		if(Active)
			return;

		Active = true;
		m_consecutive_fails = 0;

		LevelStats.init();
		Joystick.disable_input(this);

		ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
		ClawLogic.on_grip_failed_event += on_grip_failed_listener;
		Rope.on_rope_center_on_object_event += on_rope_center_on_object_listener;
		Rope.on_rope_state_change_event += on_rope_state_change_listener;
		WorldObjectFactory.on_world_object_collected_event += on_world_object_collected_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		TutorialBase.on_tutorial_show_event += on_tutorial_show_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;

		StartCoroutine(resolve_coroutine());
	}

	public void stop()
	{
		Active = false;
		Guarantee = false;
		
		// Only clears flags and subscriptions. The poll loop ends after its current wait, once it
		// sees Active is false.
		LevelStats.save();
		Joystick.enable_input(this);

		ClawLogic.on_claw_state_change_event -= on_claw_state_change_listener;
		ClawLogic.on_grip_failed_event -= on_grip_failed_listener;
		Rope.on_rope_center_on_object_event -= on_rope_center_on_object_listener;
		Rope.on_rope_state_change_event -= on_rope_state_change_listener;
		WorldObjectFactory.on_world_object_collected_event -= on_world_object_collected_listener;
		PopupBase.on_popup_show_event -= on_popup_show_listener;
		TutorialBase.on_tutorial_show_event -= on_tutorial_show_listener;
		SessionManager.OnApplicationQuitEvent -= on_application_quit_listener;
	}

	private void select_next_object()
	{
		// Selection only happens while both the rope and the claw are idle.
		if(Rope.Instance.State != RopeState.Idle || ClawManager.Current.State != ClawState.Idle)
			return;

		WorldObject target = null;

		if (m_ai_min_max)
		{
			target = select_min_max();
		}
		else if (m_ai_prizes)
		{
			target = select_prize();
		}

		// Falls back to a random spawned object when the AI found nothing or picked the previous
		// target again; the random pick can still be the same one.
		if (target == null || target == m_target)
		{
			target = GameHelper.get_random_entry<WorldObject>(WorldObjectFactory.Instance.SpawnedObjects);
		}

		m_target = target;

		// In portal mode the rope is not moved; portal_coroutine moves the object itself.
		if(PortalMode)
			return;

		Rope.Instance.center_on_object(m_target);

		if (Guarantee)
		{
			ClawManager.Current.guarantee_next_grip(m_target);
		}
	}

	private WorldObject select_min_max()
	{
		List<WorldObject> capsules_boosts = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootCapsuleBoost);
		List<WorldObject> capsules_resource = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootCapsuleResource);
		List<WorldObject> capsules_claws = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootCapsuleClaw);
		List<WorldObject> prizes = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootPrize);
		WorldObject target = null;

		// Each stage below runs only while no target is found or the target equals the previous
		// one. The order is random after repeated fails, then boosts, claws, missions, resources
		// while a boost is active, rare prizes, resources when currency is low, uncommon prizes,
		// and finally the closest object of any kind.
		if (m_consecutive_fails >= MIN_MAX_FAIL_LIMIT)
		{
			target = GameHelper.get_random_entry<WorldObject>(WorldObjectFactory.Instance.SpawnedObjects);
		}

		// Boosts
		if (target == null || target == m_target)
		{
			target = Rope.Instance.calculate_closest(capsules_boosts);
		}

		// Claws
		if (target == null || target == m_target)
		{
			target = Rope.Instance.calculate_closest(capsules_claws);
		}

		// Missions
		if(target == null || target == m_target)
		{
			target = select_mission_object();
		}

		// Resources
		if (target == null || target == m_target)
		{
			if (BoostManager.Instance.get_active_boosts().Count > 0)
			{
				target = Rope.Instance.calculate_closest(capsules_resource);
			}
		}

		// Rarity 3
		if (target == null || target == m_target)
		{
			List<WorldObject> group = prizes.FindAll(x => (x.LootReference as LootPrize).Rarity >= Rarity.Rare);
			target = Rope.Instance.calculate_closest(group);
		}

		// Resources
		if (target == null || target == m_target)
		{
			// Example: with a CollectAmount of 100 and a check of 0.25, resource capsules are
			// chosen once the amount is 25 or less.
			if(PlayerResourceCurrencyLimited.Instance.Amount <= PlayerResourceCurrencyLimited.Instance.CollectAmount * m_currency_limited_percent_check)
			{
				target = Rope.Instance.calculate_closest(capsules_resource);
			}
		}

		// Rarity 2
		if (target == null || target == m_target)
		{
			List<WorldObject> group = prizes.FindAll(x => (x.LootReference as LootPrize).Rarity >= Rarity.Uncommon);
			target = Rope.Instance.calculate_closest(group);
		}

		// All
		if(target == null || target == m_target)
		{
			target = Rope.Instance.calculate_closest(WorldObjectFactory.Instance.SpawnedObjects);
		}

		return target;
	}

	private WorldObject select_mission_object()
	{
		foreach (MissionSlot slot in MissionManager.Instance.Slots)
		{
			// Skips empty slots and missions whose progress is exactly 1.
			if (slot.Mission == null || slot.Mission.Objective.Progress == 1f)
			{
				continue;
			}

			ILootObjective loot_objective = slot.Mission.Objective as ILootObjective;

			if (loot_objective == null)
			{
				continue;
			}

			List<WorldObject> objects = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => loot_objective.is_target(x.LootReference));
			WorldObject target = Rope.Instance.calculate_closest(objects);

			// The first slot with an unfinished loot objective decides the result, even when no
			// spawned object matches it; later slots are not checked.
			return target;
		}

		return null;
	}

	private WorldObject select_prize()
	{
		List<WorldObject> prizes = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootPrize);
		List<WorldObject> group = prizes.FindAll(x => (x.LootReference as LootPrize).Rarity >= Rarity.Rare);
		WorldObject target = Rope.Instance.calculate_closest(group);

		if (target == null || target == m_target)
		{
			// The uncommon-or-better group also contains the rare prizes, so the closest of either
			// can be chosen here.
			group = prizes.FindAll(x => (x.LootReference as LootPrize).Rarity >= Rarity.Uncommon);
			target = Rope.Instance.calculate_closest(group);
		}

		return target;
	}

	private void on_rope_center_on_object_listener()
	{
		// Called once the rope is centered: grab if the cost can be paid; otherwise add one
		// CollectAmount of limited currency and grab, or stop when refilling is off.
		if (PlayerResourceManager.Instance.has_amount(MachineManager.CurrentMachine.GrabAttemptCost))
		{
			UIManager.HUDBottom.on_grab_click();
		}
		else if (RefillOnEmpty)
		{
			PlayerResourceCurrencyLimited.Instance.change_amount(PlayerResourceCurrencyLimited.Instance.CollectAmount, PlayerResourceSource.PlayerActivatedRegen);
			UIManager.HUDBottom.on_grab_click();
		}
		else
		{
			stop();
		}
	}

	private void on_world_object_collected_listener(WorldObject world_object)
	{
		// Reset
		m_consecutive_fails = 0;
		StartCoroutine(select_next_object_coroutine());
	}

	private void on_grip_failed_listener(WorldObject world_object)
	{
		m_consecutive_fails++;
	}

	private void on_claw_state_change_listener(ClawState state)
	{
		// Claw and rope state changes both request a selection; select_next_object then acts only
		// when both are idle.
		StartCoroutine(select_next_object_coroutine());
	}

	private void on_rope_state_change_listener(RopeState state)
	{
		StartCoroutine(select_next_object_coroutine());
	}

	private void on_application_quit_listener()
	{
		stop();
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		StartCoroutine(ui_dismiss_coroutine(popup, m_delay_popup_dismiss));
	}

	private void on_tutorial_show_listener(TutorialBase tutorial)
	{
		StartCoroutine(ui_dismiss_coroutine(tutorial, m_delay_tutorial_dismiss));

		// Some tutorials come with a screen, which is dismissed after the tutorial delay plus the
		// screen delay; for any other tutorial the screen stays null and that coroutine exits at
		// once.
		ScreenBase screen = null;

		if(tutorial is TutorialScreenClaws01)
		{
			screen = ScreenManager.Instance.get<ScreenClaws>();
		}
		else if(tutorial is TutorialScreenMachine01)
		{
			screen = ScreenManager.Instance.get<ScreenMachines>();
		}
		else if (tutorial is TutorialScreenPrizeLines01)
		{
			screen = ScreenManager.Instance.get<ScreenPrizeLines>();
		}
		else if (tutorial is TutorialScreenPrizeWheel01)
		{
			screen = ScreenManager.Instance.get<ScreenPrizeWheel>();
		}

		StartCoroutine(ui_dismiss_coroutine(screen, m_delay_tutorial_dismiss + m_delay_screen_dismiss));
	}

	private IEnumerator ui_dismiss_coroutine(UIBase ui, float delay)
	{
		// DismissUI is read only when the coroutine starts, not after the delay.
		if (ui == null || !DismissUI)
			yield break;

		yield return new WaitForSeconds(delay);

		// Waits frame by frame until the UI accepts input before dismissing it.
		while (ui.InputDisabled)
		{
			yield return new WaitForEndOfFrame();
		}

		ui.dismiss();
	}

	private IEnumerator resolve_coroutine()
	{
		while(Active)
		{
			yield return new WaitForSeconds(POLL_RATE);

			if(ScreenManager.Instance.is_any_active() || PopupManager.Instance.is_any_active() || TutorialManager.Instance.is_any_active())
			{
				continue;
			}

			// The poll loop waits for the selection to finish, so polls never overlap their own
			// selections.
			yield return StartCoroutine(select_next_object_coroutine());
		}
	}

	private IEnumerator portal_coroutine()
	{
		// Portal grabs require the grab button to be available, the world to be unpaused and a
		// chosen target.
		if(!UIManager.HUDBottom.IsButtonGrabAvailable || Main.IsWorldPaused || m_target == null)
			yield break;

		// Need to refill inventory?
		if(!PlayerResourceManager.Instance.has_amount(MachineManager.CurrentMachine.GrabAttemptCost))
		{
			if(RefillOnEmpty)
			{
				PlayerResourceCurrencyLimited.Instance.change_amount(PlayerResourceCurrencyLimited.Instance.CollectAmount, PlayerResourceSource.PlayerActivatedRegen);
			}
			else
			{
				stop();

				yield break;
			}
		}

		// The target is placed at the grip detector's world position, and the cost is taken only
		// after the end of the frame.
		m_target.Position = ClawManager.Current.GripDetector.transform.position; 
		yield return new WaitForEndOfFrame();

		PlayerResourceManager.Instance.remove_amount(MachineManager.CurrentMachine.GrabAttemptCost, PlayerResourceSource.Grab);
	}

	private IEnumerator select_next_object_coroutine()
	{
		if(m_selecting)
			yield break;

		m_selecting = true;

		// Waiting until the end of the frame lets state changes made earlier in the same frame
		// settle before the idle checks.
		yield return new WaitForEndOfFrame();

		select_next_object();
		
		if (PortalMode)
		{
			yield return StartCoroutine(portal_coroutine());
		}
		else
		{
			// The guard stays set through this delay, so a burst of events within SELECT_DELAY
			// yields a single selection.
			yield return new WaitForSeconds(SELECT_DELAY);
		}

		m_selecting = false;
	}

	private void Awake()
	{
		Instance = this;
	}
}
