/*
 * Fills a message popup with the claw attribute's bonus title and description, then copies the
 * widget theme's icon and color and writes the attribute's level.
 */
using UnityEngine;

public class PopupClawAttribute : PopupGenericMessage
{
	[SerializeField]
	private WidgetIcon2D	m_icon = null;
	[SerializeField]
	private UISprite		m_color_background = null;
	
	[SerializeField]
	private UILabel			m_label_level = null;
	public void show(WidgetClawAttribute widget) {
		show(StringDefinitions.build_string(widget.ClawAttribute.ClawBonusType), StringDefinitions.DESCRIPTIONS_CLAW_BONUS[widget.ClawAttribute.ClawBonusType]);
		m_icon.change_sprite(widget.Theme.IconName);
		m_color_background.color = widget.Theme.Color;
		// Below the limit the label reads like "Level 3 / 5"; once Points reach or pass PointLimit
		// it shows only "Level 5".
		if(widget.ClawAttribute.Points < widget.ClawAttribute.PointLimit)
		{
			m_label_level.text = string.Format("Level {0} / {1}", widget.ClawAttribute.Points, widget.ClawAttribute.PointLimit);
		}
		else
		{
			m_label_level.text = string.Format("Level {0}", widget.ClawAttribute.Points);
		}
	}
}
