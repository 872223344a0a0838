/*
 * Lets the player browse owned claws in a centering scroll view, sell or upgrade the selected one,
 * and equip it when the screen is dismissed. Selection follows centering: clicks and held scroll
 * buttons center a widget, on_center_listener assigns SelectedClawData, and the setter's refresh
 * updates highlights, attribute rows, labels and the claw preview. Inventory events mark the data
 * dirty and rebuild at once while showing, otherwise on the next show. An upgrade event starts a
 * coroutine that blocks input while attribute flyoffs play, then updates the text and may play the
 * max-level effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenClaws : ScreenScrollView
{
	/// <summary>
	/// Floor for the repeat delay, which shortens with each step while a scroll button is held.
	/// </summary>
	private const float MIN_SCROLL_DELAY = 0.01f;

	[SerializeField] private WidgetComplete m_display_max;
	[SerializeField] private GameObject m_display_sell;
	[SerializeField] private GameObject m_display_upgrade;
	[SerializeField] private UILabel m_label_claw_name;
	[SerializeField] private UILabel m_label_claw_level;
	[SerializeField] private UILabel m_label_upgrade_cost;
	// The time between attribute flyoffs.
	[SerializeField] private float m_flyoff_delay = 0f;
	// The time between scrolling examples when holding down the scroll buttons.
	[SerializeField] private float m_scroll_delay = 0f;
	
	private WidgetClawDisplay m_widget_claw_display;
	private WidgetClawAttribute[] m_widgets_attributes = null;
	private UIButton m_button_upgrade = null;
	private ClawSaveData m_selected_claw = null;
	/// <summary>
	/// Reset to m_scroll_delay on each press and reduced on every repeated step.
	/// </summary>
	private float m_current_scroll_delay = 0f;
	/// <summary>
	/// Set by inventory events and cleared by setup_data; on_show_start rebuilds when it is set.
	/// </summary>
	private bool m_data_dirty = false;
	private bool m_scrolling_left = false;
	private bool m_scrolling_right = false;

	public ClawSaveData SelectedClawData
	{
		get
		{
			return m_selected_claw;
		}
		// Every assignment calls refresh, even with the same claw; refresh does nothing while the
		// screen is hidden.
		set
		{
			m_selected_claw = value;

			refresh();
		}
	}

	public Transform TransformButtonUpgrade
	{
		get
		{
			return m_display_upgrade.transform;
		}
	}

	public Transform TransformClawNew
	{
		get
		{
			// Returns the first active widget whose claw is not yet viewed, or null if there is
			// none.
			for(int i = 0; i < m_widgets.Length; i++)
			{
				WidgetClaw widget = m_widgets[i] as WidgetClaw;

				if(widget.gameObject.activeSelf && !widget.ClawData.Viewed)
				{
					return widget.transform;
				}
			}

			return null;
		}
	}

	public override void refresh()
	{
		if(!IsShowing) return;

		// Update selection display.
		for(int i = 0; i < m_widgets.Length; i++)
		{
			WidgetClaw widget = m_widgets[i] as WidgetClaw;

			widget.Selected = (widget.ClawData == SelectedClawData);
		}

		if(SelectedClawData == null)
		{
			return;
		}

		for(int i = 0; i < m_widgets_attributes.Length; i++)
		{
			// A row is shown only if its index has an attribute with a positive PointLimit; with
			// three rows and two such attributes, the third row is hidden.
			if(i < SelectedClawData.Attributes.Count && SelectedClawData.Attributes[i].PointLimit > 0)
			{
				NGUITools.SetActive(m_widgets_attributes[i], true);
				m_widgets_attributes[i].ClawAttribute = SelectedClawData.Attributes[i];
			}
			else
			{
				NGUITools.SetActive(m_widgets_attributes[i], false);
			}
		}

		set_text();

		m_widget_claw_display.set_claw_visual(SelectedClawData);
	}

	public void view_new()
	{
		for(int i = 0; i < m_widgets.Length; i++)
		{
			WidgetClaw widget = m_widgets[i] as WidgetClaw;

			if(widget.gameObject.activeSelf && !widget.ClawData.Viewed)
			{
				m_center_on_child.CenterOn(widget.transform);

				break;
			}
		}
	}

	public void on_widget_claw_click()
	{
		// If we are in the middle of upgrading,
		// don't allow changing of the selected claw.
		if(MonoBehaviourSingleton<FlyoffManager>.Instance.is_active<FlyoffScreenUpgrade>()) return;

		WidgetClaw widget = UIEventTrigger.current.GetComponent<WidgetClaw>();

		if(widget != null)
		{
			// Only centers the widget; the selection changes when on_center_listener receives the
			// centered widget.
			m_center_on_child.CenterOn(widget.transform);
		}
	}

	public void on_left_press()
	{
		if(m_scrolling_left || m_scrolling_right) return;
		
		// The flag is set before shift_data, which returns unless a scroll flag is set; it also
		// blocks the other button until release.
		m_scrolling_left = true;
		m_current_scroll_delay = m_scroll_delay;
		
		// shift_data subtracts the direction, so left moves from index 3 to index 2 and right to
		// index 4.
		shift_data(1);
	}
	
	public void on_left_release()
	{
		m_scrolling_left = false;
	}

	public void on_right_press()
	{
		if(m_scrolling_left || m_scrolling_right) return;

		m_scrolling_right = true;
		m_current_scroll_delay = m_scroll_delay;
		
		shift_data(-1);
	}
	
	public void on_right_release()
	{
		m_scrolling_right = false;
	}

	public void on_sell_click()
	{
		if(SelectedClawData == null) return;

		PlayerResourceChangeData currency_soft = MonoBehaviourSingleton<ClawHelper>.Instance.get_sell_value(SelectedClawData);
		string text_content = string.Format("Sell {0} for {1}?", SelectedClawData.DisplayName, StringDefinitions.build_string(currency_soft));
		
		// The claw is sold only through the confirm callback, sell_selected_claw.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupClawSell>().show("Sell", text_content, sell_selected_claw);
	}

	public void on_upgrade_click()
	{
		if(SelectedClawData == null) return;

		// The visual response comes from on_claw_upgraded_event, handled by
		// on_claw_upgrade_listner.
		SelectedClawData.upgrade();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		if(m_data_dirty)
		{
			rebuild_data();
		}

		// Showing always starts from the equipped claw.
		SelectedClawData = ClawInventory.Current;
		snap_to_data(SelectedClawData);

		m_widget_claw_display.InputEnabled = true;
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		m_widget_claw_display.InputEnabled = false;

		// Leaving the screen equips whatever claw is selected.
		activate_claw();
	}

	protected override void toggle_additional_input(bool available)
	{
		base.toggle_additional_input(available);
			
		m_widget_claw_display.InputEnabled = available;
	}

	#region Setup
	protected override void setup_data()
	{
		m_data = MonoBehaviourSingleton<ClawInventory>.Instance.Claws.ToArray();
		m_data_dirty = false;
	}

	protected override void setup_display()
	{
		m_button_upgrade = m_display_upgrade.GetComponentInChildren<UIButton>();
		m_widget_claw_display = GetComponentInChildren<WidgetClawDisplay>();
		m_widgets_attributes = SortingHelper.get_sorted_component_list<WidgetClawAttribute>(this, true);
		m_center_on_child.onCenter += on_center_listener;
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		ClawSaveData.on_claw_upgraded_event += on_claw_upgrade_listner;
		ClawInventory.on_claw_added_event += on_claw_added_listener;
		ClawInventory.on_claw_sold_event += on_claw_sold_listener;
	}
	#endregion

	private void rebuild_data()
	{
		setup_data();
		setup_widgets();
	}

	private void shift_data(int direction)
	{
		// A delayed call from on_center_listener can arrive after release; this check stops the
		// repeat chain.
		if(!m_scrolling_left && !m_scrolling_right) return;

		center_on_data_index(System.Array.IndexOf(m_data, SelectedClawData) - direction);
	}

	private void center_on_data_index(int index)
	{
		// An out-of-range index ends scrolling silently at either end of the list.
		if(index < 0 || index >= m_data.Length) return;

		WidgetScrollable widget = System.Array.Find<WidgetScrollable>(m_widgets, delegate(WidgetScrollable x){ return x.Data == m_data[index]; });

		if(widget != null)
		{
			m_center_on_child.CenterOn(widget.transform);
		}
	}

	private void sell_selected_claw()
	{
		MonoBehaviourSingleton<ClawInventory>.Instance.sell_claw(SelectedClawData);
	}

	private void activate_claw()
	{
		// The swap is skipped when the selection is already equipped, compared by InstanceID.
		if(SelectedClawData == null || (ClawInventory.Current != null && ClawInventory.Current.InstanceID == SelectedClawData.InstanceID)) return;

		MonoBehaviourSingleton<ClawManager>.Instance.swap_to_claw(SelectedClawData);
	}

	private void set_text()
	{
		// Exactly one of max or upgrade is shown, because Level equal to LevelLimit shows max and
		// lower shows upgrade; sell shows only when more than one claw is owned.
		NGUITools.SetActive(m_display_max, (SelectedClawData.Level == SelectedClawData.LevelLimit));
		NGUITools.SetActive(m_display_upgrade, (SelectedClawData.Level < SelectedClawData.LevelLimit));
		NGUITools.SetActive(m_display_sell, m_data.Length > 1);

		m_label_claw_name.text = SelectedClawData.DisplayName;
		m_label_upgrade_cost.text = MonoBehaviourSingleton<ClawHelper>.Instance.get_upgrade_cost(SelectedClawData).ChangeAmount.ToString();

		if(SelectedClawData.Level < SelectedClawData.LevelLimit)
		{
			m_label_claw_level.text = string.Format("Level {0} / {1}", SelectedClawData.Level, SelectedClawData.LevelLimit);
		}
		else
		{
			m_label_claw_level.text = string.Format("Level {0}", SelectedClawData.Level);
		}
	}

	/// <summary>
	/// Each row matching an upgraded attribute gets one flyoff per match, spaced by m_flyoff_delay,
	/// and its particles are scheduled once at the flyoff duration.
	/// </summary>
	private IEnumerator upgrade_coroutine(ClawAttribute[] upgraded_attributes)
	{
		// Disable all input until the animation is complete.
		disable_input(this);

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ClawUpgrade);

		float flyoff_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffScreenUpgrade>(1);
		List<WidgetClawAttribute> widgets = new List<WidgetClawAttribute>();

		// Flyoff the upgraded attributes.
		foreach(ClawAttribute attribute in upgraded_attributes)
		{
			foreach(WidgetClawAttribute widget in m_widgets_attributes)
			{
				if(widget.ClawAttribute != attribute) continue;

				if(!widgets.Contains(widget))
				{
					widgets.Add(widget);
					GameHelper.wait_to_call(widget, widget.show_particles, flyoff_duration, false);
				}

				// Tell the tooltip where to flyoff to.
				Choreography.Options options = new Choreography.Options
				{
					bezier_options = new BezierPath.Options
					{
						start = m_display_upgrade.transform,
						end = widget.FlyoffDestination
					}
				};

				FlyoffScreenUpgrade flyoff = MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffScreenUpgrade>(options);
				flyoff.apply_theme(widget.Theme);
				
				yield return new WaitForSeconds(m_flyoff_delay);
			}
		}

		// Display the new upgrade cost if not at the limit.
		if(SelectedClawData.Level != SelectedClawData.LevelLimit)
		{
			// With a duration of 1.0, two attributes and a 0.2 delay, 0.4 has passed, so this
			// waits 0.6 and updates the cost as the first flyoff ends.
			yield return new WaitForSeconds(flyoff_duration - upgraded_attributes.Length * m_flyoff_delay);

			m_label_upgrade_cost.text = MonoBehaviourSingleton<ClawHelper>.Instance.get_upgrade_cost(SelectedClawData).ChangeAmount.ToString();

			m_button_upgrade.IsAvailable = true;
		}

		// Wait until all the flyoffs are done.
		while(MonoBehaviourSingleton<FlyoffManager>.Instance.is_any_active())
		{
			yield return new WaitForEndOfFrame();
		}

		set_text();

		// Show max level stuff.
		if(m_display_max.gameObject.activeSelf)
		{
			// Removing before adding keeps a single subscription if another upgrade happens before
			// the particles finish.
			WidgetComplete.on_particles_complete_event -= on_widget_complete_particles_complete_listener;
			WidgetComplete.on_particles_complete_event += on_widget_complete_particles_complete_listener;
			m_display_max.play();
		}

		enable_input(this);
	}
	
	#region Listeners
	private void on_widget_complete_particles_complete_listener(WidgetComplete widget)
	{
		// The listener unsubscribes itself, so it runs once per play.
		WidgetComplete.on_particles_complete_event -= on_widget_complete_particles_complete_listener;

		if(SelectedClawData.Level >= MonoBehaviourSingleton<SocialManager>.Instance.ShareClawMaxLevel)
		{
			// Queues a share popup for later display once the level reaches the configured
			// threshold.
			PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options{claw_data = SelectedClawData};
		}
	}

	private void on_claw_upgrade_listner(ClawSaveData claw_data, ClawAttribute[] upgraded_attributes)
	{
		// Upgrades of other claws, or while hidden, are ignored.
		if(!IsShowing || claw_data != SelectedClawData) return;

		StartCoroutine(upgrade_coroutine(upgraded_attributes));
	}
	
	private void on_center_listener(GameObject obj)
	{
		if(!IsShowing) return;

		WidgetClaw widget = obj.GetComponent<WidgetClaw>();

		if(widget != null && SelectedClawData != widget.ClawData)
		{
			SelectedClawData = widget.ClawData;
		}

		// While a button is held, each centering schedules the next shift after the current delay,
		// and the delay drops by one frame's deltaTime down to MIN_SCROLL_DELAY; for example 0.3
		// with a deltaTime of 0.016 becomes 0.284.
		if(m_scrolling_left || m_scrolling_right)
		{
			Debug.Log(m_current_scroll_delay);

			// Shift data.
			GameHelper.wait_to_call(this, () => { 
				shift_data(m_scrolling_left ? 1 : -1);
			}, m_current_scroll_delay, false);

			// Increase the scroll rate.
			m_current_scroll_delay = Mathf.Max(MIN_SCROLL_DELAY, m_current_scroll_delay - Time.deltaTime);
		}
	}

	private void on_claw_added_listener(ClawSaveData claw_data, AcquisitionType acquisition_type)
	{
		m_data_dirty = true;

		if(IsShowing)
		{
			rebuild_data();
			// The new claw is centered and selected so the player sees it at once.
			snap_to_data(claw_data);
			SelectedClawData = claw_data;
		}
	}

	private void on_claw_sold_listener(ClawSaveData claw_data)
	{
		m_data_dirty = true;
		
		if(IsShowing)
		{
			// The index is taken before the rebuild removes the sold claw; the clamp selects the
			// claw now in that slot, or the last claw, so selling index 3 of 4 selects index 2,
			// and a missing claw (-1) selects index 0.
			int index = System.Array.IndexOf(m_data, claw_data);

			rebuild_data();

			claw_data = m_data[Mathf.Clamp(index, 0, m_data.Length - 1)] as ClawSaveData;

			snap_to_data(claw_data);
			SelectedClawData = claw_data;
		}
	}
	#endregion
}
