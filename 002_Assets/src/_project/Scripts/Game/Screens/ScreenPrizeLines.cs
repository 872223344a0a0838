/*
 * Shows one machine's prize lines in a scroll view, with a grid of toggles marking which line is
 * centered. Both show() overloads switch the machine through set_machine. set_machine rebuilds
 * data, widgets and toggles only when the type differs from the last one. The prize-line overload
 * also snaps to that line and records its bonus-info transform. Centering and closest-widget
 * updates keep the toggles in step, and dismissing unloads the machine's atlas unless it belongs
 * to the currently loaded machine.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenPrizeLines : ScreenScrollView
{
	[SerializeField] UIGrid m_button_grid;
	List<UIToggle> m_prize_line_toggles;

	MachineType m_machine_type;
	
	public Transform TransformBonusInfo{get;private set;}
	public MachineType MachineType{get{return m_machine_type;}}

	public void show(MachineType machine_type)
	{
		show();
		set_machine(machine_type);
	}

	public void show(PrizeLine prize_line)
	{
		show();
		set_machine(prize_line.MachineType);
		snap_to_data(prize_line);

		// Read from the widget that the snap left closest, and updated again whenever centering
		// finishes.
		TransformBonusInfo = (m_closest_widget as WidgetPrizeLineLarge).TransformBonusInfo;
	}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_unveil_prizes()
	{
		WidgetPrize[] prizes = GetComponentsInChildren<WidgetPrize>();
		foreach(WidgetPrize prize in prizes)
		{
		}
	}

#region Events
	protected override void on_show_start()
	{
		base.on_show_start();
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		if(MachineManager.CurrentMachine == null || MachineManager.CurrentMachine.MachineType != m_machine_type)
		{
			UIManager.Instance.unload_atlas(m_machine_type);
		}

		MonoBehaviourSingleton<SoundManager>.Instance.lift_music();
	}
	
	protected override void set_closest_widget(Transform slot_transform)
	{
		base.set_closest_widget(slot_transform);
		if(m_closest_widget == null)
		{
			return;
		}

		// Toggle i turns on when data entry i is the closest widget's data by reference. The loop
		// stops at the shorter of the toggle list and the data.
		for(int i=0; i<m_prize_line_toggles.Count && i<m_data.Length; i++)
		{
			m_prize_line_toggles[i].value = (m_data[i] == m_closest_widget.Data);
		}
	}

	protected override void setup_data()
	{
		// With no machine chosen, m_data is left as it was.
		if(m_machine_type == MachineType.NONE)
		{
			return;
		}

		m_data = PrizeLineManager.Instance.get_prize_lines(m_machine_type).ToArray();
		m_data.sort(SortType.Weight);
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();
		if(m_center_on_child != null)
		{
			m_center_on_child.onFinished += on_center_finished_listener;
		}
	}

	protected override void setup_display()
	{
		if(m_prize_line_toggles == null)
		{
			m_prize_line_toggles = new List<UIToggle>();
			// Toggles are taken from the grid once, in sorted order, and reused for every machine.
			m_prize_line_toggles.AddRange(m_button_grid.get_sorted_component_list<UIToggle>(false));
		}

		for(int i=0; i<m_prize_line_toggles.Count; i++)
		{
			// Only toggles with a matching entry stay visible: 5 toggles and 3 prize lines leave
			// the last 2 hidden.
			m_prize_line_toggles[i].gameObject.SetActive(m_data != null && i<m_data.Length);
		}

		m_prize_line_toggles[0].value = true;
	}
#endregion
#region Methods
	void set_machine(MachineType machine_type)
	{
		if(m_machine_type == machine_type)
		{
			return;
		}

		m_machine_type = machine_type;
		setup_data();
		setup_widgets();
		// setup_display reads m_data's length, so it runs after setup_data.
		setup_display();
	}
#endregion
#region Callbacks
	void on_center_finished_listener(){
		GameObject child = m_center_on_child.centeredObject;
		if(child == null)
		{
			return;
		}

		WidgetPrizeLineLarge widget = child.GetComponent<WidgetPrizeLineLarge>();
		if(widget == null)
		{
			return;
		}

		TransformBonusInfo = widget.TransformBonusInfo;
		for(int i=0; i<m_prize_line_toggles.Count && i<m_data.Length; i++)
		{
			// Here lines are matched with Equals rather than by reference.
			m_prize_line_toggles[i].value = (m_data[i] as PrizeLine).Equals(widget.PrizeLine);
		}
	}
#endregion
}
