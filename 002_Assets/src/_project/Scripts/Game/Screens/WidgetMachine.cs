/*
 * Renders one machine card in the machine list. The card shows a progress label, locked and
 * coming-soon states, character and machine textures, and a path of stars for the levels between
 * the previous machine's unlock level and this one's. populate() finds the previous machine,
 * caches the stars with their authored positions on first use, then calls refresh(), which spreads
 * and numbers the visible stars. Textures load on refresh and on enable if missing, and unload
 * through a deferred call after disable. Each frame, once the character tweens are idle, they play
 * forward or backward depending on the card's distance from a screen marker.
 */
using UnityEngine;

public class WidgetMachine : WidgetScrollable
{
	const float SCREEN_PERCENT = 0.35f;
	const float TWEENS_TOLERANCE = 0.32f;

	[SerializeField] UIButton m_button_play;
	[SerializeField] UIButton m_button_prize_lines;
	[SerializeField] WidgetIcon2D m_icon_character;
	[SerializeField] WidgetIcon2D m_icon_machine;
	[SerializeField] WidgetIcon2D m_overlay;
	[SerializeField] GameObject m_display_coming_soon;
	[SerializeField] GameObject m_display_character;
	[SerializeField] GameObject m_display_locked;
	[SerializeField] GameObject m_display_prize_lines;
	[SerializeField] UILabel m_label_locked;
	[SerializeField] UILabel m_label_prize_lines;
	[SerializeField] UILabel m_label_character;

	[SerializeField] GameObject m_star_path;
	WidgetStarProgression[] m_stars;
	Vector3[] m_star_default_positions;

	UITweener[] m_tweens_character;
	Machine m_previous_machine;

	Transform m_transform;
#region MemberData
	public Machine Machine{get; private set;}
	public override IScrollViewData Data{get{return Machine;}}
	public Transform TransformPlay{get{return m_button_play.transform;}}
#endregion
#region Members
	public override void populate(object data)
	{
		Machine = data as Machine;
		if(Machine == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		m_previous_machine = MachineManager.Instance.get_previous_machine(Machine);
		// The star path is hidden when there is no previous machine.
		NGUITools.SetActive(m_star_path, m_previous_machine != null);
		if(m_stars == null)
		{
			m_stars = m_star_path.get_sorted_component_list<WidgetStarProgression>(true);
			m_star_default_positions = new Vector3[m_stars.Length];
			for(int i=0; i<m_stars.Length; i++)
			{
				m_star_default_positions[i] = m_stars[i].transform.localPosition;
			}
		}

		refresh();
	}
	
	public override void refresh()
	{
		if(Machine == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		int count = 0;
		int total = 0;
		PrizeLineManager.Instance.get_prize_line_status(Machine.MachineType, out count, out total);
		m_label_prize_lines.text = string.Format("{0} of {1}", count, total);
		m_label_locked.text = string.Format("Unlocks at\nLevel {0}", Machine.UnlockLevel);
		m_label_character.text = StringDefinitions.MACHINE_CHARACTER_TEXT[Machine.MachineType];

		load_textures();

		NGUITools.SetActive(m_button_play, Machine.Unlocked);
		NGUITools.SetActive(m_button_prize_lines, Machine.Unlocked);
		NGUITools.SetActive(m_display_prize_lines, Machine.Unlocked);
		// A missing machine texture turns the card into "coming soon": the locked display, the
		// character and the icon are hidden.
		NGUITools.SetActive(m_display_locked, !Machine.Unlocked && m_icon_machine.Texture.mainTexture != null);
		NGUITools.SetActive(m_display_coming_soon, m_icon_machine.Texture.mainTexture == null);
		NGUITools.SetActive(m_display_character, m_icon_machine.Texture.mainTexture != null);
		NGUITools.SetActive(m_icon_machine, m_icon_machine.Texture.mainTexture != null);

		// Re-enabled here because both click handlers disable the buttons.
		m_button_play.isEnabled = true;
		m_button_prize_lines.isEnabled = true;

		int valid_stars = calculate_visible_star_count();
		for(int i=0; i<m_stars.Length; i++)
		{
			// Authored x positions are rescaled so the visible stars span the path. Example: with
			// 10 stars and unlock levels 4 and 7, three stars are visible and get levels 5, 6 and
			// 7, each x is multiplied by 10/2 = 5, and the remaining stars get level 0.
			float t = m_star_default_positions[i].x * m_stars.Length / (valid_stars-1);
			m_stars[i].transform.localPosition = new Vector3(t, m_star_default_positions[i].y, 0);
			m_stars[i].Level = i<valid_stars ? m_previous_machine.UnlockLevel + 1 + i : 0;
		}
		animate_stars();
	}
#endregion
#region Callbacks
	public void on_play_click()
	{
		m_button_play.isEnabled = false;
		m_button_prize_lines.isEnabled = false;

		ScreenManager.Instance.get<ScreenMachines>().dismiss();
		Main.Instance.setup_machine(Machine, false);
	}

	public void on_prize_lines_click()
	{
		m_button_play.isEnabled = false;
		m_button_prize_lines.isEnabled = false;

		ScreenManager.Instance.get<ScreenPrizeLines>().show(Machine.MachineType);
	}

	public void animate_stars()
	{
		if(!gameObject.activeSelf || !m_star_path.activeSelf)
		{
			return;
		}

		int valid_stars = calculate_visible_star_count();
		for(int i=0; i<m_stars.Length && i<valid_stars; i++)
		{
			m_stars[i].refresh();
		}
	}

	int calculate_visible_star_count()
	{
		// Zero when there is no previous machine, so refresh never reads m_previous_machine's
		// level in that case.
		if(m_previous_machine == null)
		{
			return 0;
		}

		return Machine.UnlockLevel - m_previous_machine.UnlockLevel;
	}
#endregion
#region CallbackHelpers
	void load_textures()
	{
		m_icon_character.change_texture(string.Format("Textures/Machines/{0}Character", Machine.IconName));
		m_icon_machine.change_texture(string.Format("Textures/Machines/{0}", Machine.IconName));
		m_overlay.change_texture(m_icon_machine.Texture);
	}

	void unload_textures()
	{
		m_icon_character.unload_texture();
		m_icon_machine.unload_texture();
		m_overlay.unload_texture();
	}
#endregion
#region UnityMethods
	void OnEnable()
	{
		if(m_icon_machine.Texture.mainTexture == null)
		{
			load_textures();
		}
	}

	void OnDisable()
	{
		// Unloading is queued on UIManager.Instance rather than on this object, which is being
		// disabled.
		GameHelper.wait_to_call(UIManager.Instance, unload_textures, 0, true);
	}

	void Update()
	{
		// While any character tween runs the direction is left alone, so a running tween is not
		// reversed midway.
		if(UIHelper.is_any_tween_playing(m_tweens_character))
		{
			return;
		}
		float x_marker = Screen.width * SCREEN_PERCENT;
		Vector2 pos = UICamera.mainCamera.WorldToScreenPoint(m_transform.position);
		// Example: on a 1000-pixel-wide screen the marker is at 350 and the tolerance is 320. The
		// character plays forward while the card's screen x lies between 30 and 670, and backward
		// outside that range.
		bool play_forward = Mathf.Abs(pos.x - x_marker) < Screen.width*TWEENS_TOLERANCE;
		UIHelper.play_tweens(m_tweens_character, play_forward, false);
	}
#endregion
#region Monos
	void Awake()
	{
		// Cached for Update, which runs every frame.
		m_transform = transform;
		m_tweens_character = m_display_character.GetComponentsInChildren<UITweener>();
	}
#endregion
}
