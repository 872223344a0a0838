/*
 * Shows the machine list as a scroll view and lays two markers over the star path. One marker sits
 * at the player's current level. The other sits at the next level whose reward is neither a
 * resource nor a machine unlock. refresh() hides both markers, recomputes that level and rebuilds
 * the list. As stars receive levels the markers move onto them, and when the current-level star
 * finishes toggling its marker animates in, followed by the next-reward marker. An XP change while
 * the screen is active reruns refresh().
 */
using UnityEngine;

public class ScreenMachines : ScreenScrollView
{
	[SerializeField] GameObject m_display_current_level;
	[SerializeField] GameObject m_display_next_reward;
	[SerializeField] UILabel[] m_label_next_reward;
	[SerializeField] Transform m_widget_reward_attach;
	[SerializeField] WidgetCollect m_widget_collect;

	public WidgetCollect WidgetCollect{get{return m_widget_collect;}}

	WidgetRewardIcon m_widget_reward;
	int m_next_reward_level = 0;

	public void on_settings_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().show();
	}

	/// <summary>
	/// Returns false without acting while input is disabled. Otherwise it returns true after either
	/// going back into the current machine on iOS (nothing happens when no machine is set) or
	/// opening the quit popup on other platforms.
	/// </summary>
	public override bool navigate_backwards()
	{
		if(InputDisabled)
		{
			return false;
		}

		if(Platforms.IsiOS)
		{
			if(MachineManager.CurrentMachine != null)
			{
				ScreenManager.Instance.get<ScreenMachines>().dismiss();
				Main.Instance.setup_machine(MachineManager.CurrentMachine, false);
			}
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuit>().show();
		}

		return true;
	}

	public override void refresh()
	{
		WidgetStarProgression.on_toggle_complete_event += on_star_toggle_complete_listener;
		WidgetStarProgression.reset_animation_index();
		NGUITools.SetActive(m_display_current_level, false);
		NGUITools.SetActive(m_display_next_reward, false);
		// Set before base.refresh() so that level-assigned events raised from then on compare
		// against the new value.
		m_next_reward_level = get_next_reward_level();

		base.refresh();
	}

	public Transform get_transform_of_play_button(int index)
	{
		if(!m_data.is_index_valid(index))
		{
			return null;
		}

		WidgetMachine widget = get_widget(index) as WidgetMachine;
		if(widget == null)
		{
			return null;
		}

		return widget.TransformPlay;
	}

#region Events
	protected override void on_show_start()
	{
		base.on_show_start();

		if(!Main.IsWorldSetup)
		{
			disable_input(this);
			enable_input(this, 1);
		}

		MonoBehaviourSingleton<SoundManager>.Instance.pause_music(true, 0);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicNewnessSticker, true, 0);
		WidgetStarProgression.reset_animation_index();
	}

	protected override void setup_data()
	{
		// The array is ordered by weight, which fixes the row order of the list.
		m_data = MachineManager.Instance.Machines.ToArray();
		m_data.sort(SortType.Weight);
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		WidgetStarProgression.on_level_assigned_event += on_star_level_assigned_listener;
	}
#endregion
#region Callbacks
	/// <summary>
	/// Scans levels above the player's, up to 99, skipping those whose reward is a resource or a
	/// machine unlock. A level with no reward also ends the scan, because null matches neither
	/// type. Example: at level 5, with 6 a resource and 7 an unlock, 8 is returned; -1 means no
	/// level qualified.
	/// </summary>
	int get_next_reward_level()
	{
		for(int i = Player.Instance.Level+1; i<100; i++)
		{
			RewardBase reward = LevelRewardManager.Instance.get_reward(i);
			if(reward is RewardLevelResource || reward is RewardLevelUnlockMachine)
			{
				continue;
			}
			return i;
		}
		return -1;
	}

	void on_star_level_assigned_listener(WidgetStarProgression star)
	{
		if(star.Level == Player.Instance.Level)
		{
			m_display_current_level.transform.position = star.transform.position;
		}
		else if(star.Level == m_next_reward_level)
		{
			if(m_widget_reward == null)
			{
				// Created on the first match and reused on later refreshes.
				m_widget_reward = UIPrefabReferences.instantiate<WidgetRewardIcon>(m_widget_reward_attach);
			}
			m_widget_reward.popuplate(new WidgetRewardIcon.Options(){reward = LevelRewardManager.Instance.get_reward(m_next_reward_level)});
			UIHelper.set_text(m_label_next_reward, string.Format("Unlocks at\nLevel {0}", m_next_reward_level));

			m_display_next_reward.transform.position = star.transform.position;
			// When the player is exactly at the highest unlocked machine's unlock level, the
			// marker is also revealed here without waiting for the current-level star to finish
			// toggling.
			if(MachineManager.Instance.get_max_unlocked_machine().UnlockLevel == Player.Instance.Level)
			{
				reveal_display_next_reward();
			}
		}
	}

	void on_star_toggle_complete_listener(WidgetStarProgression star)
	{
		if(star.Level == Player.Instance.Level)
		{
			// Unsubscribes so the marker animation runs once per refresh; refresh() subscribes
			// again.
			WidgetStarProgression.on_toggle_complete_event -= on_star_toggle_complete_listener;
			NGUITools.SetActive(m_display_current_level, true);
			UITweener tween = UIHelper.play_tweens(m_display_current_level.GetComponentsInChildren<UITweener>(), true, true);
			// The next-reward marker waits for the delay plus duration of the tween that
			// play_tweens returns.
			GameHelper.wait_to_call(this, reveal_display_next_reward, tween.delay+tween.duration, false);
		}
	}

	void reveal_display_next_reward()
	{
		// The -1 returned when no level qualifies also fails this check.
		if(m_next_reward_level > 1) //don't display on last element that is level 1
		{
			NGUITools.SetActive(m_display_next_reward, true);
			UIHelper.play_tweens(m_display_next_reward.GetComponentsInChildren<UITweener>(), true, true);
		}
	}

	void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		if(type == PlayerResourceType.XP)
		{
			refresh();
		}
	}
#endregion
}
