/*
 * Drives the missions button. A click opens the missions popup, or, before the system unlocks, a
 * message naming the unlock level. A badge shows complete or new based on the mission slots; it is
 * re-evaluated when missions start or finish and when a popup closes, and the new badge is hidden
 * when any popup opens. Objective progress plays a pulse tween and particles.
 */
using UnityEngine;

public class WidgetMissionsIndicator : MonoBehaviour
{
	public void on_click()
	{
		if (MonoBehaviourSingleton<MissionManager>.Instance.SystemLocked)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Missions", string.Format("Missions unlock\nat level {0}!", MonoBehaviourSingleton<MissionManager>.Instance.SystemUnlockLevel));
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMissions>().show();
		}
	}

	private void refresh()
	{
		UISprite uISprite = null;
		foreach (MissionSlot slot in MonoBehaviourSingleton<MissionManager>.Instance.Slots)
		{
			if (slot.Mission == null)
			{
				continue;
			}
			// A complete slot ends the scan and overrides any earlier new pick, so complete always
			// outranks new.
			if (slot.Mission.Objective.Progress == 1f)
			{
				uISprite = m_sprite_complete;
				break;
			}
			if (!slot.Viewed)
			{
				uISprite = m_sprite_new;
			}
		}
		if (uISprite == null)
		{
			m_tween_badge.enabled = false;
			NGUITools.SetActive(m_sprite_complete, false);
			NGUITools.SetActive(m_sprite_new, false);
			return;
		}
		// The tween plays forward from wherever it stopped, and exactly one of the two sprites is
		// left visible.
		m_tween_badge.PlayForward();
		NGUITools.SetActive(m_sprite_complete, uISprite == m_sprite_complete);
		NGUITools.SetActive(m_sprite_new, uISprite == m_sprite_new);
	}

	private void on_new_mission_started_listener(Mission mission)
	{
		refresh();
	}

	private void on_mission_complete_listener(Mission mission, bool force_skipped)
	{
		refresh();
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		refresh();
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		m_tween_badge.enabled = false;
		NGUITools.SetActive(m_sprite_new, false);
	}

	private void on_objective_progress_change_listener(ObjectiveBase objective)
	{
		// Rewinding first lets the pulse replay from the start on every progress change, even
		// partway through a tween.
		m_tween_progress.ResetToBeginning();
		m_tween_progress.PlayForward();
		UIHelper.play_particles(m_particle_systems_progress);
	}

	private void Awake()
	{
		Mission.on_new_mission_started_event += on_new_mission_started_listener;
		Mission.on_mission_complete_event += on_mission_complete_listener;
		ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		refresh();
	}

	[SerializeField]
	private ParticleSystem[] m_particle_systems_progress;

	[SerializeField]
	private UISprite m_sprite_complete;

	[SerializeField]
	private UISprite m_sprite_new;

	[SerializeField]
	private UITweener m_tween_badge;

	[SerializeField]
	private UITweener m_tween_progress;
}
