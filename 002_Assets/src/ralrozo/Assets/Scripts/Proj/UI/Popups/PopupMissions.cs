using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PopupMissions : PopupBase
{
    public static bool Pending { get; set; }

    private const int CLEAN_FRAME_COUNT = 5;

    private WidgetMission[] m_widgets = null;
    private bool m_repopulating = false;
    private bool m_pending_dismiss = false;

    public static bool show_if_pending()
    {
        //if a mission was completed...
        if (MonoBehaviourSingleton<MissionManager>.Instance.Slots.Find(x => (x.Mission != null && x.Mission.Objective.Progress == 1.0f)) != null)
        {
            //...sure, go ahead and pop that sucker up.
            Pending = true;
        }

        //if we don't have anything to show or other popups are in the way
        //or there is a tutorial screen...
        if (Pending == false ||
            MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() ||
            MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
            MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
        {
            //...we don't need to show a popup.
            return false;
        }

        //Not on top of other animations!
        if (UIManager.Toaster.IsMissionProgressAnimating ||
            UIManager.Toaster.ToastPrizeLine.IsCompleteChoreographyActive ||
            Main.IsWorldSetup == false)
        {
            return false;
        }

        //otherwise, show the popup.
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMissions>().show();

        Pending = false;

        return true;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        //first time initialization setup
        if (m_widgets == null)
        {
            m_widgets = this.get_sorted_component_list<WidgetMission>();
            NGUITools.SetActive(m_widgets, false);
        }

        //reset some stuff
        m_pending_dismiss = false;
        m_repopulating = false;

        //start up the population of the widgets.
        StartCoroutine(repopulate_coroutine(m_show_tweens.get_tween_duration()));

        MonoBehaviourSingleton<SoundManager>.Instance.duck_music();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        m_pending_dismiss = false;
        Pending = false;

        MonoBehaviourSingleton<SoundManager>.Instance.lift_music();
    }

    protected override void setup_listeners()
    {
        base.setup_listeners();
        Mission.on_mission_rewards_consumed_event += on_mission_rewards_consumed_listener;
        ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
        WidgetMission.on_widget_mission_dismiss_event += on_widget_mission_dismiss_listener;
    }

    private void populate_widgets(List<MissionSlot> slots, float delay)
    {
        foreach (MissionSlot slot in slots)
        {
            WidgetMission widget = get_widget(slot);
            if (widget != null)
            {
                widget.populate(slot, delay);
            }
        }
    }

    private WidgetMission get_widget(MissionSlot mission_slot)
    {
        //search for a widget already bound to the proper mission.
        for (int i = 0; i < m_widgets.Length; ++i)
        {
            if (m_widgets[i].MissionSlot != null &&
                m_widgets[i].MissionSlot == mission_slot)
            {
                return m_widgets[i];
            }
        }

        //search for an unused widget.
        for (int i = 0; i < m_widgets.Length; ++i)
        {
            if (m_widgets[i].MissionSlot == null)
            {
                return m_widgets[i];
            }
        }

        //no widget was found.
        return null;
    }

    private WidgetMission get_complete_widget()
    {
        //default to an impossibly high index
        int best_index = int.MaxValue;

        WidgetMission target_widget = null;

        foreach (WidgetMission widget in m_widgets)
        {
            //don't do anything if you aren't using a mission slot

            if (widget.MissionSlot == null || widget.MissionSlot.Mission == null) { continue; }

            //if the objective is complete
            if (widget.MissionSlot.Mission.Objective.Progress == 1.0f)
            {
                //track the one that is further up in the mission grid
                if (widget.WidgetShifting.Index < best_index)
                {
                    best_index = widget.WidgetShifting.Index;
                    target_widget = widget;
                }
            }
        }

        return target_widget;
    }

    private IEnumerator repopulate_coroutine(float delay = 0.0f)
    {
        while (m_repopulating == true)
        {
            yield return new WaitForFixedUpdate();
        }

        disable_input(this);
        m_repopulating = true;

        //kick off the population.
        populate_widgets(MonoBehaviourSingleton<MissionManager>.Instance.Slots, delay);

        //get a completed widget if we can.
        WidgetMission widget = get_complete_widget();

        //launch that widget to collect its rewards if we can.
        if (widget != null)
        {
            yield return StartCoroutine(polling_animation_coroutine());
            widget.collect_reward(0.0f);
        }

        //wait until the initialization animations have finished
        yield return new WaitForSeconds(delay);

        //we are finished when every animation is done that isn't made up of
        //flyoffs and the like.
        yield return StartCoroutine(polling_animation_coroutine());

        //populate finished
        m_repopulating = false;
        enable_input(this);
    }

    private IEnumerator polling_animation_coroutine()
    {
        List<Type> exclusions = new List<Type>()
        {
            typeof(FlyoffTextUp),
            typeof(FlyoffTextDown),
        };

        //the number of frames that have passed in which there are no active animations
        int clean_frames = 0;

        do
        {
            //skip a frame
            yield return new WaitForFixedUpdate();

            //if any widget is busy (animating) or any tween or flyoff is running
            //start the clean frame count over. we aren't clean.
            if (this.is_any_widget_busy() ||
                MonoBehaviourSingleton<FlyoffManager>.Instance.is_any_active(exclusions) ||
                UIHelper.is_any_tween_playing(m_show_tweens))
            {
                clean_frames = 0;
            }
            else
            {
                ++clean_frames;
            }
        } while (clean_frames < CLEAN_FRAME_COUNT);
    }

    private bool is_any_widget_busy()
    {
        return Array.Find(m_widgets, x => x.IsBusy) != null;
    }

    //event listeners
    private void on_widget_mission_dismiss_listener(WidgetMission widget)
    {
        //if this popup is pending a dismissal (because a level up popup
        //is waiting for some reason) then obey it and dismiss this one.
        if (m_pending_dismiss == true)
        {
            dismiss();
        }
        else //repopulate with a new mission
        {
            widget.populate(widget.MissionSlot);
        }
    }

    private void on_mission_rewards_consumed_listener(Mission mission)
    {
        //if I'm on the top of the stack and being shown...
        if (gameObject.activeSelf)
        {
            //The skipping mission causes a level up so we need to fast-dismiss
            //once the skipping mission's reward has been consumed.
            m_pending_dismiss = (PopupLevelUp.Pending == true && mission.Objective.IsSkipping == true);

            //let's restock some missions
            StartCoroutine(repopulate_coroutine());
        }
    }

    private void on_objective_progress_change_listener(ObjectiveBase objective)
    {
        //if I'm on the top of the stack and being shown...
        if (gameObject.activeSelf)
        {
            //...let's restock some missions.
            StartCoroutine(repopulate_coroutine());
        }
    }
}
