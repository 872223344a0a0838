/*
 * Runs a prize wheel screen where the player drags the wheel by touch or presses a spin button.
 * Dragging records degrees and timing. On release, a drag past an angle threshold becomes a paid
 * spin; a shorter one starts a friction coroutine that coasts the wheel to rest. spin charges the
 * player, picks a winning slot and starts spin_coroutine, which slows the wheel onto that slot and
 * then runs fanfare_coroutine to award resource loot or show a prize popup. While m_winning_slot
 * is set, drag input is ignored and slot highlights and tick sounds are active; show_info_large
 * and show_info_small clear it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class ScreenPrizeWheel : ScreenBase
{
#region CONFIG
	/// <summary>
	/// Drag steps larger than this between two move events count as a jump, such as atan2 wrapping
	/// from 180 to -180, and are left out of direction and accumulated rotation.
	/// </summary>
	private const float DELTA_LIMIT = 45; // Degrees
#endregion
#region static events
	/// <summary>
	/// Raised after a spin is paid for and a winner chosen, with the winning loot and whether a
	/// free wheel spin was held before charging.
	/// </summary>
	public static event System.Action<LootBase, bool> on_prize_wheel_spin_event;
	/// <summary>
	/// Raised once a spin's result is handled: after flyoffs, after jackpot dismissal, or after the
	/// prize popup is dismissed.
	/// </summary>
	public static event System.Action on_prize_wheel_complete_event;
#endregion
#region PRIVATE
	[SerializeField] private MachineType m_machine_type;
	[SerializeField] private Collider m_input_collider;
	[SerializeField] private UITweener[] m_tweens_glow;
	[SerializeField] private WidgetPrizeWheelInfo m_info_large;
	[SerializeField] private WidgetPrizeWheelInfo m_info_small;
	[SerializeField] private WidgetJackpot m_jackpot;
	[SerializeField] private Choreography m_choreography_zoom_in;
	[SerializeField] private Choreography m_choreography_zoom_out;
	[SerializeField] private Transform m_wheel_transform;
	/// <summary>
	/// Seconds fanfare_coroutine waits before showing the prize popup for non-resource loot.
	/// </summary>
	[SerializeField] private float m_popup_wait;
	[SerializeField, Range(1, 20)] private int m_min_rotations = 1;
	[SerializeField, Range(1, 20)] private int m_max_rotations = 1;
	[SerializeField, Range(100, 900)] private float m_default_speed;
	[SerializeField, Range(-1, 1)] private int m_default_direction = 1;
	/// <summary>
	/// Minimum rotation per frame in degrees while coasting or spinning, so the wheel keeps moving
	/// as speed nears zero.
	/// </summary>
	[SerializeField, Range(0.1f, 10f)] private float m_min_delta;
	/// <summary>
	/// Degrees of accumulated drag needed on release to start a paid spin instead of a coast.
	/// </summary>
	[SerializeField, Range(1, 180)] private float m_angle_requirement;
	/// <summary>
	/// Degrees per second taken off CurrentSpeed for each second of coasting.
	/// </summary>
	[SerializeField, Range(1, 200)] private float m_friction_wind_down;
	/// <summary>
	/// Indexed by the MachineType value cast to int; editor_cache_layout fills it and load_layout
	/// reads it.
	/// </summary>
	[HideInInspector, SerializeField] private List<Layout> m_layouts = new List<Layout>();

	private SlotPrizeWheel[] m_slots;
	private SlotPrizeWheel m_winning_slot;
	private float m_degrees_per_slot;
	/// <summary>
	/// Time the drag began or last paused; -1 or 0 means no drag is active, so Moved and Ended
	/// events are skipped.
	/// </summary>
	private float m_time_scrubbing_started;
	/// <summary>
	/// Offset between the first touch angle and the wheel's orientation, so the wheel follows the
	/// finger without snapping.
	/// </summary>
	private float m_base_angle = 0;
	/// <summary>
	/// float.MaxValue marks that no move has happened yet, so the first move adds zero.
	/// </summary>
	private float m_last_angle = 0;
	private float m_angles_rotated = 0;
	private int m_last_slot_index;
	private bool m_zoomed_in;
	private bool m_friction_coroutine_active;
#endregion
#region PROPERTIES
	/// <summary>
	/// Sign applied to every rotation step in both coroutines: 1 or -1.
	/// </summary>
	public int Direction
	{
		get;
		private set;
	}

	/// <summary>
	/// Degrees per second; taken from the drag on release or from m_default_speed for button spins.
	/// </summary>
	public float CurrentSpeed
	{
		get;
		private set;
	}

	public Transform TransformButtonSpin
	{
		get
		{
			return (m_info_large.gameObject.activeSelf ? m_info_large.TransformButtonSpin : m_info_small.TransformButtonSpin);
		}
	}

	public int NumSlots
	{
		get
		{
			return m_slots.Length;
		}
	}

	public MachineType MachineType
	{
		get
		{
			return m_machine_type;
		}

		private set
		{
			m_machine_type = value;
		}
	}
#endregion
	private void on_input_listener(InputEventData data)
	{
		if (InputDisabled || m_winning_slot != null)
		{
			return;
		}

		if (data.Phase == TouchPhase.Ended && m_time_scrubbing_started > 0)
		{
			// Average drag speed, e.g. 90 degrees over 0.5 s gives 180 degrees per second, used by
			// the coast or the spin.
			CurrentSpeed = m_angles_rotated / (Time.time - m_time_scrubbing_started);
			m_time_scrubbing_started = -1;
			if (Mathf.Abs(m_angles_rotated) >= m_angle_requirement)
			{
				m_angles_rotated = 0;
				// Clearing the flag ends any running coast loop so it stops rotating the wheel
				// alongside spin_coroutine.
				m_friction_coroutine_active = false;
				spin();
			}
			else
			{
				StartCoroutine(friction_coroutine());
			}
			return;
		}

		if (data.Phase == TouchPhase.Began)
		{
			// Only a touch that starts on the wheel collider begins a drag.
			if (UICamera.hoveredObject.collider == m_input_collider)
			{
				Vector2 position = data.CurrentTouchPosition - (Vector2)UICamera.mainCamera.WorldToScreenPoint(m_wheel_transform.position);
				m_base_angle = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
				// Subtracting the wheel's current angle lets later moves set rotation to the touch
				// angle minus this offset.
				m_base_angle -= (Mathf.Atan2(m_wheel_transform.right.y, m_wheel_transform.right.x) * Mathf.Rad2Deg);
				m_last_angle = float.MaxValue;
				m_time_scrubbing_started = Time.time;
			}
			else
			{
				m_time_scrubbing_started = -1;
			}

			m_angles_rotated = 0;
			CurrentSpeed = 0;
			clear_glow();
		}

		if (m_time_scrubbing_started == 1)
		{
			return;
		}

		if (data.Phase == TouchPhase.Stationary)
		{
			// A pause restarts timing and the rotation count, so release speed reflects only
			// movement after the finger last rested.
			m_time_scrubbing_started = m_time_scrubbing_started > 0 ? Time.time : 0;
			m_angles_rotated = 0;
		}
		else if (data.Phase == TouchPhase.Moved && m_time_scrubbing_started > 0)
		{
			Vector2 position = data.CurrentTouchPosition - (Vector2)UICamera.mainCamera.WorldToScreenPoint(m_wheel_transform.position);
			float angle = (Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg) - m_base_angle;
			m_wheel_transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
			// E.g. last 30, now 40: delta is -10, Direction becomes 1 and 10 degrees are added.
			float delta = m_last_angle == float.MaxValue ? 0 : m_last_angle - angle;
			if (Mathf.Abs(delta) < DELTA_LIMIT)
			{
				Direction = delta > 0 ? -1 : 1;
				m_angles_rotated += Mathf.Abs(delta);
			}
			m_last_angle = angle;
		}

		update_sounds_and_glow();
	}

	/// <summary>
	/// Each frame rotates by speed times frame time, clamped to m_min_delta..180, and decays speed
	/// linearly until it reaches zero or the flag is cleared. Starting it again while it runs exits
	/// at once.
	/// </summary>
	private IEnumerator friction_coroutine()
	{
		if (m_friction_coroutine_active)
		{
			yield break;
		}

		m_friction_coroutine_active = true;

		while (m_friction_coroutine_active && CurrentSpeed > 0)
		{
			float delta = Mathf.Clamp(CurrentSpeed * Time.deltaTime, m_min_delta, 180);
			m_wheel_transform.Rotate(0, 0, delta * Direction);
			CurrentSpeed -= Time.deltaTime * m_friction_wind_down;
			update_sounds_and_glow();
			yield return new WaitForEndOfFrame();
		}

		m_friction_coroutine_active = false;
	}

	private void on_jackpot_choreography_complete_listener()
	{
		UIManager.HUDTop.enable_input(this);
	}

	private void on_jackpot_dismiss_complete_listener()
	{
		show_info_small();

		if (on_prize_wheel_complete_event != null)
		{
			on_prize_wheel_complete_event();
		}
	}

	/// <summary>
	/// A spin-again choice returns to the small info panel with input re-enabled; any other result
	/// zooms out to the large panel.
	/// </summary>
	protected override void on_popup_dismiss_listener(PopupBase popup)
	{
		base.on_popup_dismiss_listener(popup);

		PopupPrizeWheel popup_prize_wheel = popup as PopupPrizeWheel;
		if (popup_prize_wheel == null)
		{
			return;
		}

		if (popup_prize_wheel.SpinAgain)
		{
			MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeWheel>().show_info_small();
		}
		else
		{
			zoom_out();
		}

		if (on_prize_wheel_complete_event != null)
		{
			on_prize_wheel_complete_event();
		}
	}

	protected override void on_popup_show_listener(PopupBase popup)
	{
		base.on_popup_show_listener(popup);
		m_jackpot.dismiss();
	}

	/// <summary>
	/// Cancels any coast and spins with the default direction and speed.
	/// </summary>
	public void on_spin_click()
	{
		m_friction_coroutine_active = false;
		Direction = m_default_direction;
		CurrentSpeed = m_default_speed;
		spin();
	}

	public void on_share_click()
	{
		m_jackpot.dismiss();
		try_post_to_feed();
	}

	/// <summary>
	/// Applies the stored layout for the current machine type to the slots in sorted order; with no
	/// layout for that type it does nothing, and slots past the layout's type array keep their
	/// settings.
	/// </summary>
	public void load_layout()
	{
		if (!GameHelper.is_index_valid(m_layouts, (int)m_machine_type))
		{
			return;
		}

		SlotPrizeWheel[] slots = SortingHelper.get_sorted_component_list<SlotPrizeWheel>(m_wheel_transform.gameObject);
		for (int i = 0; i < slots.Length; ++i)
		{
			Layout layout = m_layouts[(int)m_machine_type];
			if (GameHelper.is_index_valid(layout.m_slot_types, i) && layout.m_slot_themes != null)
			{
				slots[i].Themes = layout.m_slot_themes;
				slots[i].PrizeWheelSlotType = layout.m_slot_types[i];
			}
		}
	}

	public override bool navigate_backwards()
	{
		// Back navigation first closes a jackpot whose choreography has finished, consuming the
		// back action.
		if (m_jackpot.gameObject.activeSelf == true && m_jackpot.ChoreographyComplete == true)
		{
			m_jackpot.dismiss();
			return true;
		}

		return base.navigate_backwards();
	}

	/// <summary>
	/// Captures each slot's type and a copy of the first slot's themes into m_layouts at this
	/// machine type's index.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public void editor_cache_layout()
	{
		SlotPrizeWheel[] slots = SortingHelper.get_sorted_component_list<SlotPrizeWheel>(m_wheel_transform.gameObject);
		if (slots.Length == 0)
		{
			return;
		}

		Layout layout = new Layout();
		layout.m_slot_types = new PrizeWheelSlotType[slots.Length];
		layout.m_slot_themes = new SlotPrizeWheel.VisualTheme[slots[0].Themes.Length];
		for (int i = 0; i < layout.m_slot_themes.Length; ++i)
		{
			layout.m_slot_themes[i] = new SlotPrizeWheel.VisualTheme(slots[0].Themes[i]);
		}

		for (int i = 0; i < slots.Length; ++i)
		{
			layout.m_slot_types[i] = slots[i].PrizeWheelSlotType;
		}

		// safely add a spot for this level
		int index = (int)m_machine_type;
		// E.g. index 3 with one entry: nulls are added at 1, 2 and 3 so index 3 can be assigned.
		for (int i = 0; i <= index; ++i)
		{
			if (m_layouts.Count <= i)
			{
				m_layouts.Add(null);
			}
		}
		m_layouts[index] = layout;
	}

	// public for debugging only so it cannot be accessed in release
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_spin(int slot_index = -1)
	{
		Direction = m_default_direction;
		CurrentSpeed = m_default_speed;
		spin(slot_index);
	}

	public PrizeWheelSlotType get_slot_type(int slot_index)
	{
		return (GameHelper.is_index_valid( m_slots, slot_index)
			? m_slots[slot_index].PrizeWheelSlotType
			: PrizeWheelSlotType.Invalid);
	}

	public override void refresh()
	{
		base.refresh();
		m_jackpot.dismiss();
		clear_glow();
	}

	/// <summary>
	/// Resets the screen on each show: machine type, layout, large info panel, zoom state and wheel
	/// rotation, then subscribes to input; on_dismiss_start unsubscribes.
	/// </summary>
	protected override void on_show_start()
	{
		base.on_show_start();

		MachineType = MachineManager.CurrentMachineType;

		load_layout();

		UIHelper.reset_tweens(m_tweens_glow);
		NGUITools.SetActive(m_info_small, false);
		show_info_large();
		m_choreography_zoom_in.reset_to_begining();
		m_zoomed_in = false;
		m_wheel_transform.rotation = MathHelper.QUATERNION_IDENTITY;
		InputHandler.on_input_event += on_input_listener;
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music();
		refresh();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		InputHandler.on_input_event -= on_input_listener;
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music();
	}

	protected override void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
	{
		// The passed arguments are replaced by fixed jackpot post content.
		const string POST_PICTURE_NAME = "Jackpot128x128.png";
		const string POST_TITLE = "Jackpot!";
		const string POST_DESCRIPTION = "I hit the Jackpot on the Prize Wheel!";
		base.post_to_feed(POST_PICTURE_NAME, POST_TITLE, POST_DESCRIPTION, FeedPostType.Jackpot);
	}

	/// <summary>
	/// Clearing m_winning_slot re-enables drag input and stops highlighting; quantities are
	/// recomputed before the cost is shown.
	/// </summary>
	private void show_info_large()
	{
		m_winning_slot = null;
		MonoBehaviourSingleton<PrizeWheelLogic>.Instance.determine_quantities(m_slots);
		m_info_large.show(MonoBehaviourSingleton<PrizeWheelLogic>.Instance.CostPerSpin);
	}

	private void show_info_small()
	{
		m_winning_slot = null;
		MonoBehaviourSingleton<PrizeWheelLogic>.Instance.determine_quantities(m_slots);
		m_info_small.show(MonoBehaviourSingleton<PrizeWheelLogic>.Instance.CostPerSpin);
		UIManager.HUDTop.enable_input(this);
		enable_input(this);
	}

	private void zoom_out()
	{
		clear_glow();
		m_zoomed_in = false;
		m_choreography_zoom_out.play(show_info_large);
	}

	/// <summary>
	/// Takes one free wheel spin if available, otherwise CostPerSpin premium currency, and returns
	/// without spinning if neither can be paid. slot_index is passed to determine_slot.
	/// </summary>
	private void spin(int slot_index = -1)
	{
		clear_glow();

		bool has_wheel_spin = MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.PrizeWheelSpin, 1);
		// consume a prize wheel spin or premium currency
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.PrizeWheelSpin, 1, PlayerResourceSource.PrizeWheel))
		{
			if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.CurrencyPremium,
																						MonoBehaviourSingleton<PrizeWheelLogic>.Instance.CostPerSpin,
																						PlayerResourceSource.PrizeWheel))
			{
				return;
			}
		}

		// create a PopupPrizeWheel and queue it
		m_winning_slot = MonoBehaviourSingleton<PrizeWheelLogic>.Instance.determine_slot(m_slots, slot_index);
		if (m_winning_slot == null)
		{
			return;
		}

		// Resource loot is awarded by fanfare_coroutine; other loot is registered with the prize
		// popup shown later.
		if (!(m_winning_slot.Loot is LootPrizeWheelResource))
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPrizeWheel>().register(m_winning_slot.Loot);
		}

		UIManager.HUDTop.disable_input(this);
		MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all();
		disable_input(this);
		m_info_large.dismiss();
		m_info_small.dismiss();
		// Zoom plays only on the first spin after showing or zooming out; spin-again keeps the
		// zoom.
		if (m_zoomed_in == false)
		{
			m_zoomed_in = true;
			m_choreography_zoom_in.play();
		}
		StartCoroutine(spin_coroutine());

		if (on_prize_wheel_spin_event != null)
		{
			on_prize_wheel_spin_event(m_winning_slot.Loot, has_wheel_spin);
		}
	}

	private IEnumerator spin_coroutine()
	{
		m_wheel_transform.rotation = MathHelper.QUATERNION_IDENTITY;
		float rotations = Random.Range(m_min_rotations, m_max_rotations);
		// E.g. 8 slots of 45 degrees, 3 rotations, index 2, direction 1: 3*360 + 2*45 = 1170
		// degrees; direction -1 uses (8-2)*45 instead.
		float degrees = (rotations * 360.0f) + ((Direction > 0 ? m_winning_slot.Index : m_slots.Length - m_winning_slot.Index) * m_degrees_per_slot);
		float remaining = degrees;
		while (remaining > 1)
		{
			float delta = Mathf.Clamp(CurrentSpeed * Time.deltaTime, m_min_delta, 180);
			m_wheel_transform.Rotate(0, 0, delta * Direction);
			remaining -= delta;
			// Speed eases linearly from the default toward 0.1 as remaining shrinks, while the
			// clamp keeps each step at least m_min_delta.
			CurrentSpeed = Mathf.Lerp(0.1f, m_default_speed, remaining / degrees);
			update_sounds_and_glow();
			yield return new WaitForEndOfFrame();
		}

		// show the flyoffs once the wheel has stopped spinning
		StartCoroutine(fanfare_coroutine());
	}

	private int get_current_index()
	{
		// Maps z rotation to a slot index, e.g. 8 slots at 100 degrees gives round(2.22) = 2.
		return Mathf.RoundToInt(m_slots.Length * m_wheel_transform.rotation.eulerAngles.z / 360.0f);
	}

	/// <summary>
	/// While a winner is set, plays a tick on each index change and highlights only the slot at
	/// that index; during a free drag it only tracks the index.
	/// </summary>
	private void update_sounds_and_glow()
	{
		int index = get_current_index();
		if (m_last_slot_index != index && m_winning_slot != null)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.FlapperBeep);
		}

		if (m_winning_slot != null)
		{
			for (int i = 0; i < m_slots.Length; ++i)
			{
				m_slots[i].IsHighlighted = (i == index);
			}
		}

		m_last_slot_index = index;
	}

	/// <summary>
	/// Starts the glow, then sends resource loot to flyoffs; other loot waits m_popup_wait, shows
	/// the prize popup and re-enables input.
	/// </summary>
	private IEnumerator fanfare_coroutine()
	{
		UIHelper.play_tweens(m_tweens_glow, true, true);
		LootPrizeWheelResource resource = m_winning_slot.Loot as LootPrizeWheelResource;
		if (resource != null)
		{
			show_resource_flyoffs(resource);
		}
		else
		{
			yield return new WaitForSeconds(m_popup_wait);
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPrizeWheel>().show();
			UIManager.HUDTop.enable_input(this);
			enable_input(this);
		}
	}

	private void show_resource_flyoffs(LootPrizeWheelResource prize_wheel_resource)
	{
		UIManager.HUDTop.unpause_all_widgets();

		//give the loot to the user
		prize_wheel_resource.on_acquisition(AcquisitionType.PrizeWheel, null, null, 0);

		RewardResource reward_resource = prize_wheel_resource.AcquisitionReward;
		// change depending on which currency
		if (reward_resource.ResourceType == PlayerResourceType.CurrencyPremium)
		{
			m_jackpot.show(reward_resource.Amount);
			m_winning_slot.IsHighlighted = false;
		}
		else
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.RareItemSpawned);
			float delay = 0;
			if (reward_resource.ResourceType == PlayerResourceType.CurrencyLimited)
			{
				delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyLimited>(reward_resource.Amount, 0f, m_winning_slot.WidgetAttach, false);
			}
			else if (reward_resource.ResourceType == PlayerResourceType.CurrencyPrimary)
			{
				delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyPrimary>(reward_resource.Amount, 0f, m_winning_slot.WidgetAttach, false);
			}
			GameHelper.wait_to_call(this, on_flyoffs_complete, delay);
		}
	}

	private void on_flyoffs_complete()
	{
		show_info_small();

		if (on_prize_wheel_complete_event != null)
		{
			on_prize_wheel_complete_event();
		}
	}

	private void clear_glow()
	{
		UIHelper.reset_tweens(m_tweens_glow);
		foreach (SlotPrizeWheel slot in m_slots)
		{
			slot.IsHighlighted = false;
		}
	}
#region MONOBEHAVIOUR
	/// <summary>
	/// Slot indices follow sorted order, which spin_coroutine and get_current_index rely on;
	/// degrees per slot is 360 divided by the slot count.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_slots = SortingHelper.get_sorted_component_list<SlotPrizeWheel>(m_wheel_transform.gameObject);
		for (int i = 0; i < m_slots.Length; ++i)
		{
			m_slots[i].Index = i;
		}
		m_degrees_per_slot = 360f / m_slots.Length;
		m_choreography_zoom_in.reset_to_begining();
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		WidgetJackpot.on_jackpot_choreography_complete_event += on_jackpot_choreography_complete_listener;
		WidgetJackpot.on_jackpot_dismiss_complete_event += on_jackpot_dismiss_complete_listener;
	}
#endregion
#region Serialized classes
		/// <summary>
		/// Per-machine slot themes and slot types, serialized with the screen.
		/// </summary>
		[System.Serializable]
	public class Layout
	{
		[SerializeField] public SlotPrizeWheel.VisualTheme[] m_slot_themes;
		[SerializeField] public PrizeWheelSlotType[] m_slot_types;
	}
#endregion
}
