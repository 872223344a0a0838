/*
 * Shows one claw entry in a scrollable list, built from ClawSaveData. populate hides the widget
 * when given anything other than ClawSaveData. Otherwise it shows a "new" marker for unviewed
 * claws, rebuilds the icon and tints its first two sorted sprites with the primary and secondary
 * materials. The Selected setter moves the icon between the selected and unselected holders and
 * marks the claw viewed, while refresh simply repopulates from the current data.
 */
using UnityEngine;

public class WidgetClaw : WidgetScrollable
{
	[SerializeField] private GameObject m_display_new;
	[SerializeField] private GameObject m_display_selected;
	[SerializeField] private GameObject m_display_unselected;
	[SerializeField] private UITweener m_tween_selected;

	private GameObject m_icon;

	public ClawSaveData ClawData { get; private set; }

	public override IScrollViewData Data
	{
		get
		{
			return ClawData;
		}
	}

	public bool Selected
	{
		get
		{
			// A hidden widget always reads as unselected.
			return gameObject.activeSelf && m_display_selected.activeSelf;
		}
		set
		{
			// A hidden widget may hold null ClawData, so returning early keeps the setter from
			// touching it.
			if(!gameObject.activeSelf) return;

			NGUITools.SetActive(m_display_selected, value);
			NGUITools.SetActive(m_display_unselected, !value);

			if(value)
			{
				NGUITools.SetActive(m_display_new, false);
				// Once set, the "new" marker stays hidden on later populate calls.
				ClawData.Viewed = true;
				m_tween_selected.ResetToBeginning();
				m_tween_selected.PlayForward();
			}

			if(m_icon != null)
			{
				m_icon.transform.parent = value ? m_display_selected.transform : m_display_unselected.transform;
				m_icon.transform.localScale = MathHelper.VECTOR3_ONE;
			}
		}
	}

	public override void populate(object data)
	{		
		ClawData = data as ClawSaveData;

		if(ClawData == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		else
		{
			NGUITools.SetActive(gameObject, true);
		}
		
		NGUITools.SetActive(m_display_new, !ClawData.Viewed);
		
		if(m_icon != null)
		{
			// The previous icon is destroyed so that repopulating never leaves two icons attached.
			Destroy(m_icon);
			m_icon = null;
		}

		// This runs while m_icon is null, so only the displays switch and the new icon is attached
		// under the unselected holder afterwards.
		Selected = false;

		ClawResourceDefinition resource_definition = MonoBehaviourSingleton<ClawManager>.Instance.get_resource_definition(ClawData.ResourceDefinitionID);

		m_icon = UIHelper.attach_widget(resource_definition.WidgetID, m_display_unselected.transform);

		if(m_icon == null)
		{
			return;
		}

		UISprite[] icon_sprites = SortingHelper.get_sorted_component_list<UISprite>(m_icon, false);

		// Each tint applies only when the sprite exists and the material index is valid; otherwise
		// the sprite keeps its own color.
		if(icon_sprites.Length > 0 && GameHelper.is_index_valid(resource_definition.MaterialsPrimary, ClawData.MaterialIndexPrimary))
		{
			icon_sprites[0].color = resource_definition.MaterialsPrimary[ClawData.MaterialIndexPrimary].color;
		}

		if(icon_sprites.Length > 1 && GameHelper.is_index_valid(resource_definition.MaterialsSecondary, ClawData.MaterialIndexSecondary))
		{
			icon_sprites[1].color = resource_definition.MaterialsSecondary[ClawData.MaterialIndexSecondary].color;
		}
	}

	public override void refresh()
	{
		populate(ClawData);
	}
}
