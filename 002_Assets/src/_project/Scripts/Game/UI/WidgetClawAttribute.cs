/*
 * Shows one claw attribute as two sliders, the point limit and the current points, each as a
 * fraction of the global attribute maximum. The sliders are tinted, and the icon chosen, by the
 * VisualTheme whose bonus type matches the attribute. refresh() stops running coroutines, applies
 * the theme, switches off impact effects and sets the sliders either at once or through easing
 * coroutines; assigning ClawAttribute triggers the eased form. show_particles() plays an upgrade
 * effect instead: the impact tween, one particle system picked by point count, and a steady climb
 * of the progress slider that lasts at least the configured minimum times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WidgetClawAttribute : MonoBehaviour
{
	const float DELTA_THRESHOLD = 0.001f;

#region Structs
	[System.Serializable]
	public class VisualTheme
	{
		[SerializeField] ClawBonusType m_claw_bonus_type;
		[SerializeField] string m_icon_name;
		[SerializeField] Color m_color;
		[SerializeField] Color m_color_flyoff_00;
		[SerializeField] Color m_color_flyoff_01;
		[SerializeField] Color m_color_flyoff_02;
		/// <summary>
		/// Copies every field into a new instance, so copied themes are separate objects from those
		/// in the source array.
		/// </summary>
		public VisualTheme(VisualTheme theme)
		{
			m_claw_bonus_type = theme.ClawBonusType;
			m_color = theme.Color;
			m_color_flyoff_00 = theme.ColorFlyoff00;
			m_color_flyoff_01 = theme.ColorFlyoff01;
			m_color_flyoff_02 = theme.ColorFlyoff02;
			m_icon_name = theme.IconName;
		}
		public ClawBonusType ClawBonusType{get{return m_claw_bonus_type;}}
		public Color Color{get{return m_color;}}
		public Color ColorFlyoff00{get{return m_color_flyoff_00;}}
		public Color ColorFlyoff01{get{return m_color_flyoff_01;}}
		public Color ColorFlyoff02{get{return m_color_flyoff_02;}}
		public string IconName{get{return m_icon_name;}}
	}
#endregion
	[SerializeField] VisualTheme[] m_themes;

	[SerializeField] ClawAttribute m_attribute;
	[SerializeField] WidgetIcon2D m_icon;
	[SerializeField] UISlider m_slider_background;
	[SerializeField] UISlider m_slider_progress;
	[SerializeField] UISprite[] m_colored_backgrounds;
	[SerializeField] Transform m_flyoff_destination;
	[SerializeField] Transform m_flyoff_text_origin;

	[SerializeField] UITweener m_impact_tween;
	[SerializeField] float m_min_particle_time;
	[SerializeField] float m_min_impact_time;
	[SerializeField] float m_speed_refresh;
	[SerializeField] float m_speed_upgrade;

	ParticleSystem[] m_impact_particles;
	
	float m_remaining_particle_time = 0;
	float m_remaining_impact_time = 0;
#region UnityMethods
	void Awake()
	{
		m_impact_particles = this.get_sorted_component_list<ParticleSystem>(true);
	}
#endregion
#region MemberData
	public ClawAttribute ClawAttribute{
		get
		{
			return m_attribute;
		}
		set
		{
			m_attribute = value;
			refresh(false);
		}
	}
	public VisualTheme[] Themes{
		get{
			return m_themes;
		}
	}

	public VisualTheme Theme
	{
		// Returns the first theme with the attribute's bonus type, or null when none matches.
		get
		{
			foreach(VisualTheme theme in m_themes)
			{
				if(m_attribute.ClawBonusType == theme.ClawBonusType)
				{
					return theme;
				}
			}
			return null;
		}
	}

	public Transform FlyoffDestination{
		get{
			return m_flyoff_destination;
		}
	}
	public Transform FlyoffTextOrigin{
		get{
			return m_flyoff_text_origin;
		}
	}
#endregion
#region MemberMethods
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void editor_copy_themes(VisualTheme[] themes)
	{
		// Replaces the array with copies, then reapplies the look right away.
		m_themes = new VisualTheme[themes.Length];
		for(int i=0; i<themes.Length; i++)
		{
			m_themes[i] = new VisualTheme(themes[i]);
		}
		apply_theme();
	}

	public void apply_theme()
	{
		m_icon.change_sprite(Theme.IconName);
		foreach(UISprite sprite in m_colored_backgrounds)
		{
			sprite.color = Theme.Color;
		}
	}

	protected void update_display(bool immediate)
	{
		// Example: with a maximum of 10, a limit of 6 and 4 points, the sliders target 0.6 and
		// 0.4.
		float background_percentage = (float)((float)m_attribute.PointLimit/(float)ClawHelper.Instance.AttributePointLimitMax);
		float progress_percentage = (float)((float)m_attribute.Points/(float)ClawHelper.Instance.AttributePointLimitMax);

		if(immediate)
		{
			m_slider_background.value = background_percentage;
			m_slider_progress.value = progress_percentage;
		}
		else
		{
			StartCoroutine(update_slider_coroutine(m_slider_background, background_percentage));
			StartCoroutine(update_slider_coroutine(m_slider_progress, progress_percentage));		
		}
	}

	public void refresh(bool immediate = true)
	{
		// Stopping coroutines first ends any earlier slider easing or particle run, so they do not
		// keep writing the sliders.
		StopAllCoroutines();
		apply_theme();
		m_impact_tween.enabled = false;

		UIHelper.stop_particles(m_impact_particles, true);
		NGUITools.SetActive(m_impact_particles, false);

		update_display(immediate);
	}
	
	void update_slider(UISlider slider, float target, float speed)
	{
		// Each step closes the fraction speed of the remaining gap without overshooting, and snaps
		// once within 0.001. Example: with speed 0.2 from 0 to 1 the value goes 0.2, 0.36, 0.488
		// and so on.
		float delta = target - slider.value;
		if(Mathf.Abs(delta) < DELTA_THRESHOLD)
		{
			slider.value = target;
		}
		else
		{
			slider.value += Mathf.Sign(delta) * Mathf.Min(speed * Mathf.Abs(delta), Mathf.Abs(delta));
		}
	}

	IEnumerator update_slider_coroutine(UISlider slider, float target)
	{
		// Ends only after update_slider has snapped the value exactly onto target.
		while(slider.value != target)
		{
			yield return new WaitForFixedUpdate();
			update_slider(slider, target, m_speed_refresh);
		} 
	}

	public void show_particles()
	{
		// Ends any refresh coroutines so they stop driving the progress slider during the upgrade
		// animation.
		StopAllCoroutines();
		StartCoroutine(particle_coroutine());
	}

	IEnumerator particle_coroutine()
	{
		m_remaining_impact_time = m_min_impact_time;
		m_remaining_particle_time = m_min_particle_time;
		m_impact_tween.enabled = true;

		// Points pick a particle system in groups the size of the array. With 3 systems, 1 to 3
		// points give index 0 and 4 to 6 give index 1; an index past the end plays nothing.
		int index = (m_attribute.Points-1)/m_impact_particles.Length;
		if(m_impact_particles.is_index_valid(index))
		{
			ParticleSystem particles = m_impact_particles[index];
			NGUITools.SetActive(particles, true);
			particles.Play();
		}

		float target = (float)m_attribute.Points/(float)ClawHelper.Instance.AttributePointLimitMax;
		// Runs until both minimum times have passed and the slider has reached the target, raising
		// the slider by m_speed_upgrade each fixed step.
		while(m_remaining_particle_time > 0 || m_remaining_impact_time > 0 || m_slider_progress.value < target)
		{
			m_slider_progress.value = Mathf.Min(m_slider_progress.value+m_speed_upgrade, target);
			m_remaining_impact_time -= Time.deltaTime;
			m_remaining_particle_time -= Time.deltaTime;

			if(m_remaining_impact_time<0 && m_impact_tween.enabled)
			{
				m_impact_tween.enabled = false;
			}

			yield return new WaitForFixedUpdate();
		}
		m_slider_progress.value = target;

		m_impact_tween.enabled = false;

		// Particles are stopped first, then deactivated through a call scheduled with
		// wait_to_call.
		UIHelper.stop_particles(m_impact_particles, false);
		GameHelper.wait_to_call(this, () => {
			NGUITools.SetActive(m_impact_particles, false); 
		}, 1, false);
	}

	public void on_info_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupClawAttribute>().show(this);
	}
#endregion
}
