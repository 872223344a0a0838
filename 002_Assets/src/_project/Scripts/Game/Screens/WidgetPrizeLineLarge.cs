/*
 * Fills a large card for one prize line with its description, bonus level and title. A row of
 * prize widgets is filled from PrizeManager in weight order, and widgets beyond the prize count
 * receive null. A null line hides the card, and refresh() repopulates it with the current line.
 */
using UnityEngine;
using System;

public class WidgetPrizeLineLarge : WidgetScrollable
{
	[SerializeField] WidgetBonusLevel m_widget_bonus_level;
	[SerializeField] UILabel[] m_title;
	[SerializeField] UILabel m_description;
	[SerializeField] Transform m_transform_bonus_info;

	WidgetPrize[] m_widgets_prize;
	bool m_initialized = false;
#region MemberData
	public PrizeLine PrizeLine{get;private set;}
	public override IScrollViewData Data{get{return PrizeLine;}}
	public Transform TransformBonusInfo{get{return m_transform_bonus_info;}}
#endregion
	public override void populate(object data)
	{
		PrizeLine = data as PrizeLine;
		if(PrizeLine == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		NGUITools.SetActive(gameObject, true);
		initialize();
		m_description.text = StringDefinitions.build_description(PrizeLine.BonusType, false); 
		m_widget_bonus_level.set_level(PrizeLine.Level);

#region SetupCharacter
		if(m_title != null)
		{
			UIHelper.set_text(m_title, PrizeLine.DisplayName);
			// Positioned through a zero-delay call after the title text has been set, rather than
			// right away; screen resizes repeat the same step.
			GameHelper.wait_to_call(this, set_title_position, 0, false);
		}
#endregion
#region SetupItems
		var list = PrizeManager.Instance.get_prizes(PrizeLine.MachineType, PrizeLine.PrizeLineType, SortType.Weight);
		for(int i=0; i<m_widgets_prize.Length; i++)
		{
			m_widgets_prize[i].populate(i<list.Count ? list[i] : null, false, 0, true);
		}
#endregion
	}
	
	public override void refresh()
	{
		populate(PrizeLine);
	}

#region Callbacks
	void set_title_position()
	{
		foreach(UILabel title in m_title)
		{
			// Only x is reset to 0 on each title's parent; y is kept.
			title.transform.parent.localPosition = new Vector3(0f, title.transform.parent.localPosition.y, 0f);
		}
	}

	void on_screen_size_changed()
	{
		set_title_position();
	}
#endregion
#region Methods
	void initialize()
	{
		// Runs once per instance, so prize widgets are gathered and the resize handler is added
		// only on the first populate.
		if(m_initialized)
		{
			return;
		}
		m_widgets_prize = gameObject.get_sorted_component_list<WidgetPrize>(false);
		UICamera.onScreenResize = (UICamera.OnScreenResize)Delegate.Combine(UICamera.onScreenResize, new UICamera.OnScreenResize(on_screen_size_changed));
		m_initialized = true;
	}
#endregion
}
