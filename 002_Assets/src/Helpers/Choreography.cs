/*
 * Animates a target along a Bezier path in stages. play stores the options and resets the label,
 * icon, attached widget, tweens and path, then a coroutine waits out the show delay, reveals the
 * target, starts any sub-choreographies and plays the show tweens, then the path and path tweens,
 * and finally the land tweens. Finishing is shared through two static events, so every instance
 * hears every other instance finish or be destroyed. Each instance reacts only to its own
 * sub-choreographies, and it reports finished only once its own path and every sub-choreography
 * have stopped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Choreography : MonoBehaviour
{
	public struct Options
	{
		public BezierPath.Options bezier_options;
		public Options[] sub_options;

		public Transform choreography_origin;

		public UIAtlas atlas;
		public ResourceID widget_id;
		public string sprite_name;
		public string text;

		public float show_delay;

		public bool hide_target_after_land;
		public bool screen_space;

		public bool destroy_on_finish;
	}

	[SerializeField] protected UITweener[] m_tweens_show;
	[SerializeField] protected UITweener[] m_tweens_path;
	[SerializeField] protected UITweener[] m_tweens_land;
	[SerializeField] protected List<Choreography> m_sub_choreography;
	[SerializeField] protected BezierPath m_bezier;

	[SerializeField] protected UILabel m_label;
	[SerializeField] protected WidgetIcon2D m_icon;
	[SerializeField] protected Transform m_widget_attach;

	[SerializeField] protected float m_show_delay;

	[SerializeField] protected bool m_hide_target_after_land;
	[SerializeField] protected bool m_screen_space;

	[Range(-179, 179)]
	[SerializeField] protected float m_random_rotation;

	[Range(0.01f, 10f)]
	[SerializeField] protected float m_min_scale = 1.0f;
	[Range(0.01f, 10f)]
	[SerializeField] protected float m_max_scale = 1.0f;
	
	[SerializeField] private SoundType m_on_bezier_play_sound = SoundType.None;
	[SerializeField] private SoundType m_on_bezier_finish_sound = SoundType.None;

	protected Transform m_transform;
	protected Options m_options = new Options() {};

	protected bool m_playing;

	/// <summary>
	/// True while this instance or any sub-choreography, checked recursively through their own
	/// Playing, is still running.
	/// </summary>
	public bool Playing
	{
		get
		{
			if(m_sub_choreography != null)
			{
				foreach(Choreography choreography in m_sub_choreography)
				{
					if(choreography.Playing)
					{
						return true;
					}
				}
			}

			return m_playing;
		}
	}

	public BezierPath BezierPath
	{
		get{return m_bezier;}
		set{m_bezier = value;}
	}

	public void play()
	{
		play(new Options() {});
	}

	/// <summary>
	/// The listener goes into fresh Bezier options, so it fires when the path ends, before the land
	/// tweens.
	/// </summary>
	public virtual void play(Action on_bezier_finished_listener)
	{
		BezierPath.Options options = new BezierPath.Options();
		options.on_finished_event += on_bezier_finished_listener;

		play(options);
	}

	public virtual void play(BezierPath.Options bezier_options)
	{
		play(new Options() { bezier_options = bezier_options });
	}

	/// <summary>
	/// The reset has to run before the coroutine starts, because the coroutine reads the delay and
	/// sub-options from the stored m_options.
	/// </summary>
	public virtual void play(Options options)
	{
		m_playing = true;

		gameObject.SetActive(true);

		reset_to_begining(options);

		StartCoroutine(wait_to_show_coroutine());
	}

	public void reset_to_begining()
	{
		reset_to_begining(new Options() {});
	}

	public void reset_to_begining(Options options)
	{
		m_options = options;

		// Maps the origin from world space to screen space with the camera that draws its layer,
		// then back into UI world space. The Vector2 cast sets z to zero.
		if(!m_options.screen_space && !m_screen_space && m_options.choreography_origin != null)
		{
			Vector3 position = MathHelper.VECTOR3_ZERO;

			if(m_options.choreography_origin.gameObject.layer == LayerDefinitions.Interface)
			{
				position = UICamera.mainCamera.WorldToScreenPoint(m_options.choreography_origin.position);
			}
			else
			{
				position = Main.Camera.WorldToScreenPoint(m_options.choreography_origin.position);
			}

			gameObject.transform.position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint(position);
		}

		if(m_label != null)
		{
			if(!string.IsNullOrEmpty(m_options.text))
			{
				m_label.text = m_options.text;
				m_label.alpha = 1;
			}
			else
			{
				m_label.alpha = 0;
			}
		}

		if(m_icon != null)
		{
			m_icon.change_sprite(m_options.sprite_name, m_options.atlas);
			m_icon.Sprite.alpha = 1;
		}

		if(m_widget_attach != null)
		{
			UIHelper.attach_widget(m_options.widget_id, m_widget_attach);
		}

		if(m_tweens_land != null)
		{
			foreach(UITweener tween in m_tweens_land)
			{
				tween.ResetToBeginning();
			}
		}

		if(m_tweens_path != null)
		{
			foreach(UITweener tween in m_tweens_path)
			{
				tween.ResetToBeginning();
			}
		}

		if(m_tweens_show != null)
		{
			foreach(UITweener tween in m_tweens_show)
			{
				tween.ResetToBeginning();
			}
		}

		m_bezier.reset_to_beginning(m_options.bezier_options);

		// The target stays hidden through the delay until on_show reactivates it. The delay from
		// the options or the serialized one is enough.
		if(m_options.show_delay > 0 || m_show_delay > 0)
		{
			m_bezier.Target.gameObject.SetActive(false);
		}

		// Picks a random angle between zero and the signed limit. For example, -30 gives a value
		// in Random.Range(-30, 0).
		if(m_random_rotation != 0)
		{
			m_bezier.Target.transform.Rotate(0, 0, (m_random_rotation < 0) ? UnityEngine.Random.Range(m_random_rotation, 0) : UnityEngine.Random.Range(0, m_random_rotation));
		}

		// The random scale is applied only when neither bound equals 1. A range of 0.5 to 1 leaves
		// the scale unchanged.
		if(m_min_scale != 1 && m_max_scale != 1)
		{
			m_bezier.Target.transform.localScale = MathHelper.VECTOR3_ONE * UnityEngine.Random.Range(m_min_scale, m_max_scale);
		}
	}

	/// <summary>
	/// Adds the delay, the show tweens, the land tweens and the path. For example, a delay of 0.5,
	/// show 0.3, land 0.2 and path 1.0 give 2.0. Path tweens and sub-choreographies are not
	/// counted, and an options delay only overrides the serialized one when it is above zero.
	/// </summary>
	public float calculate_duration(Options options)
	{
		float duration = options.show_delay > 0 ? options.show_delay : m_show_delay;

		duration += UIHelper.get_tween_duration(m_tweens_show);
		duration += UIHelper.get_tween_duration(m_tweens_land);
		duration += m_bezier.Duration;

		return duration;
	}

	/// <summary>
	/// These events are static, so this instance's listeners receive finish and destroy events from
	/// every Choreography.
	/// </summary>
	protected virtual void set_listeners()
	{
		on_finished_event += on_finished_listener;
		on_destroy_event += on_destroy_listener;
	}

	protected virtual void remove_listeners()
	{
		on_finished_event -= on_finished_listener;
		on_destroy_event -= on_destroy_listener;
	}

	protected virtual void on_show()
	{
		if(!m_bezier.Target.gameObject.activeSelf)
		{
			m_bezier.Target.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Main destination for the choreography to finish.
	/// </summary>
	/// <returns>Returns true of all sub choreographies are finished. return false otherwise.</returns>
	protected virtual bool on_finished()
	{
		// Clearing the flag first makes Playing reflect only the sub-choreographies. If any of
		// them is still running, this returns false, and the last one to finish calls back in
		// through on_finished_listener.
		m_playing = false;

		if(Playing) return false;

		if(on_finished_event != null)
		{
			on_finished_event(this);
		}

		if(m_options.destroy_on_finish)
		{
			Destroy(gameObject);
		}

		// Dropping the options also drops the listeners that were attached to their Bezier
		// options.
		m_options = new Options() {};

		return true;
	}

	protected virtual void Awake()
	{
		m_transform = transform;

		set_listeners();
	}

	private IEnumerator wait_to_show_coroutine()
	{
		yield return new WaitForSeconds(m_options.show_delay > 0 ? m_options.show_delay : m_show_delay);

		on_show();

		// If sub-choreographies exist, play them with their matching options.
		if(m_sub_choreography != null)
		{
			for(int i = 0; i < m_sub_choreography.Count; i ++)
			{
				// Sub-options are matched to sub-choreographies by index. Any sub-choreography
				// past the end of the array gets default options.
				Options sub_params = m_options.sub_options != null && i < m_options.sub_options.Length ? m_options.sub_options[i] : new Options() {};

				m_sub_choreography[i].play(sub_params);
			}
		}

		UITweener final_tween = UIHelper.play_tweens(m_tweens_show);

		if(final_tween != null)
		{
			GameHelper.wait_to_call(this, () => play_path(), final_tween.delay + final_tween.duration);
		}
		else
		{
			play_path();
		}
	}

	private void play_path()
	{
		// Finishing the path moves on to the land stage.
		m_options.bezier_options.on_finished_event += on_bezier_finished;

		SoundManager.Instance.play_sound(m_on_bezier_play_sound);
		m_bezier.play(m_options.bezier_options);

		UIHelper.play_tweens(m_tweens_path);

		if(m_random_rotation != 0)
		{
			// Turns the target from its random starting angle back to zero over the path duration.
			UIHelper.begin_rotation(m_bezier.Target, m_bezier.Duration, m_bezier.Target.transform.localRotation.eulerAngles, MathHelper.VECTOR3_ZERO);
		}
	}

	private void on_bezier_finished()
	{
		SoundManager.Instance.play_sound(m_on_bezier_finish_sound);

		UITweener final_tween = UIHelper.play_tweens(m_tweens_land);

		if(final_tween != null)
		{
			GameHelper.wait_to_call(this, () => on_land_finished(), final_tween.delay + final_tween.duration);
		}
		else
		{
			// With no land tweens, finishing skips on_land_finished, so the target is not hidden.
			on_finished();
		}
	}

	private void on_land_finished()
	{
		if(m_hide_target_after_land || m_options.hide_target_after_land)
		{
			m_bezier.Target.gameObject.SetActive(false);
		}

		on_finished();
	}

	void on_finished_listener(Choreography choreography)
	{
		// Ignored while this instance's own path is still running or while it is inactive. In that
		// case its own on_finished will check the sub-choreographies instead.
		if(m_playing || !gameObject.activeSelf)
		{
			return;
		}

		if(m_sub_choreography != null)
		{
			if(m_sub_choreography.Contains(choreography))
			{
				on_finished();
			}
		}
	}

	void on_destroy_listener(Choreography choreography)
	{
		// Remove sub-choreography in the off chance its gone awry.
		if(m_sub_choreography != null)
		{
			if(m_sub_choreography.Contains(choreography))
			{
				m_sub_choreography.Remove(choreography);
			}
		}
	}

	/// <summary>
	/// Raising the destroy event lets any parent remove this instance from its sub-choreography
	/// list.
	/// </summary>
	void  OnDestroy()
	{
		remove_listeners();

		if(on_destroy_event != null)
		{
			on_destroy_event(this);
		}
	}

	protected static event Action<Choreography> on_finished_event;
	protected static event Action<Choreography> on_destroy_event;
}
