/*
 * Shows one prize wheel slot whose look is picked from a list of per-type themes. Setting
 * PrizeWheelSlotType calls refresh, which applies the matching theme's utility, color and widget
 * and toggles the premium border. The Themes setter stores copies of the given themes rather than
 * the originals.
 */
using UnityEngine;

public class SlotPrizeWheel : MonoBehaviour, IUtilityObject
{
#region SERIALIZED
	[System.Serializable]
	public class VisualTheme
	{
		[SerializeField] private PrizeWheelSlotType m_slot_type;
		[SerializeField] private ResourceID m_widget_id;
		[SerializeField] private float m_utility = 1.0f;
		[SerializeField] private Color m_color;

		/// <summary>
		/// Copies each field from the source theme; WidgetID is rebuilt as a new ResourceID rather
		/// than shared.
		/// </summary>
		public VisualTheme(VisualTheme theme)
		{
			m_slot_type = theme.SlotType;
			m_utility = theme.Utility;
			m_color = theme.Color;

			// weakly assume that SlotType will ALWAYS be Invalid for "nothing" type
			m_widget_id = new ResourceID(m_slot_type == PrizeWheelSlotType.Invalid ? null : theme.WidgetID);
		}

		public PrizeWheelSlotType SlotType
		{
			get
			{
				return m_slot_type;
			}
		}

		public Color Color
		{
			get
			{
				return m_color;
			}
		}

		public ResourceID WidgetID
		{
			get
			{
				return m_widget_id;
			}
		}

		public float Utility
		{
			get
			{
				return m_utility;
			}
		}
	}
#endregion
#region PRIVATE
	[SerializeField] private VisualTheme[] m_themes;
	[SerializeField] private PrizeWheelSlotType m_type;
	[SerializeField] private GameObject m_border_premium;
	[SerializeField] private UISprite m_color;
	[SerializeField] private UITweener[] m_tweens_glow;
	[SerializeField] private Transform m_widget_attach;
#endregion
#region PROPERTIES
	public LootBase Loot
	{
		get;
		set;
	}

	public float Utility
	{
		get;
		set;
	}

	public int Index
	{
		get;
		set;
	}

	public int Quantity
	{
		get;
		set;
	}

	public PrizeWheelSlotType PrizeWheelSlotType
	{
		get
		{
			return m_type;
		}

		set
		{
			// Setting the type immediately reapplies the matching theme.
			m_type = value;
			refresh();
		}
	}

	public bool IsHighlighted
	{
		set
		{
			UIHelper.play_tweens(m_tweens_glow, value, false);
		}
	}

	public Transform WidgetAttach
	{
		get
		{
			return m_widget_attach;
		}
	}

	public VisualTheme[] Themes
	{
		get
		{
			return m_themes;
		}

		// Null or empty input leaves the existing themes unchanged; otherwise every entry is
		// replaced by a copy.
		set
		{
			if (value == null || value.Length == 0)
			{
				return;
			}

			m_themes = new VisualTheme[value.Length];
			for (int i = 0; i < value.Length; ++i)
			{
				m_themes[i] = new VisualTheme(value[i]);
			}
		}
	}

	public string PrizeID
	{
		get
		{
			// curently, only limited resources have an widget attachment
			if (m_type >= PrizeWheelSlotType._500 && m_type <= PrizeWheelSlotType.CurrencyLimitedMoney)
			{
				return m_widget_attach.transform.GetChild(0).name.Replace("Widget", "");
			}
			else
			{
				return "";
			}
		}
	}
#endregion
	public void refresh()
	{
		// Uses the first theme whose type matches; if none matches, Utility, the color and the
		// widget stay as they were.
		foreach (var theme in m_themes)
		{
			if (m_type == theme.SlotType)
			{
				Utility = theme.Utility;
				m_color.color = theme.Color;

				UIHelper.attach_widget(theme.WidgetID, m_widget_attach);
				break;
			}
		}

		// The premium border is shown only for CurrencyPremium, whether or not a theme matched.
		NGUITools.SetActive(m_border_premium, m_type == PrizeWheelSlotType.CurrencyPremium);
	}
}
