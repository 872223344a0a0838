/*
 * Records which tutorials are finished as boolean save flags, each keyed by a fixed prefix plus
 * the tutorial's type name. It creates tutorials from prefabs under a shared root and keeps a list
 * of the showing ones, fed by TutorialBase's static show and dismiss events. It can also highlight
 * one world object with a material, a layer change, a tracking arrow and a pulsing light, all
 * driven by a coroutine. Until TutorialToastPrizeLine01 is complete, Start leaves saving off, and
 * the first bottom-HUD show locks HUD and toaster input. Dismissing that tutorial lifts both the
 * saving block and the input lock.
 */
using System ;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
{
	/// <summary>
	/// Keys are this prefix plus Type.ToString(), which is the full type name, e.g.
	/// "TutorialManager::TutorialJoystick00" for a type in the global namespace.
	/// </summary>
	public const string TUTORIAL_PREFIX_SAVE_KEY = "TutorialManager::";

	[SerializeField]
	private Transform m_tutorials_root;

	[SerializeField]
	private TutorialArrow m_arrow_prefab;
	[SerializeField]
	private Light m_light;
	[SerializeField]
	private float m_light_intensity_rate;
	[SerializeField]
	private float m_light_intensity_min;
	[SerializeField]
	private float m_light_intensity_max;
	[SerializeField]
	private float m_intensity_for_world_light;
	[SerializeField]
	private float m_default_target_duration;
	[SerializeField]
	private Material m_focus_material;

	[SerializeField]
	private UITweener[] m_tween_fade_background;

	/// <summary>
	/// Token object passed to the disable_input and enable_input calls. While it exists, input
	/// stays locked and is_any_active reports true.
	/// </summary>
	private GameObject m_ui_lockdown;

	private WorldObject m_current_focus_object;
	private TutorialArrow m_arrow;

	private bool m_light_increasing;

	/// <summary>
	/// Tutorials in the order their show events arrived, without duplicates. navigate_backwards
	/// acts on the last entry and the debug toggle dismisses the first.
	/// </summary>
	private List<TutorialBase> m_tutorial_stack = new List<TutorialBase>();
	/// <summary>
	/// A static field, so one overlay is created lazily on first Overlay access and then reused.
	/// </summary>
	private static TutorialOverlay s_tutorial_overlay = null;

	public TutorialOverlay Overlay
	{
		get
		{
			if(s_tutorial_overlay == null)
			{
				s_tutorial_overlay = UIPrefabReferences.instantiate<TutorialOverlay>(true);
				GameHelper.add_child_to_parent(s_tutorial_overlay.transform, MonoBehaviourSingleton<TutorialManager>.Instance.m_tutorials_root);
			}
			return s_tutorial_overlay;
		}
	}
	public WorldObject CurrentFocusObject
	{
		get{return m_current_focus_object;}
	}
	/// <summary>
	/// Calls are compiled out unless DEBUG or UNITY_EDITOR is defined. Writes value to the save
	/// flag of every TutorialBase subclass in that assembly whose core status equals core. For the
	/// core set only, it also dismisses the oldest stacked tutorial and lifts the saving block and
	/// input lock.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
    public void debug_toggle_all_tutorials(bool value, bool core)
    {
		List<Type> tutorial_types = Assembly.GetAssembly(typeof(TutorialBase)).GetTypes().Where(t => t != typeof(TutorialBase) && typeof(TutorialBase).IsAssignableFrom(t)).ToList();

		foreach(Type tutorial_type in tutorial_types)
		{
			if(is_core_tutorial(tutorial_type) != core)
			{
				continue;
			}

			SaveSystem.set_bool(TutorialManager.TUTORIAL_PREFIX_SAVE_KEY + tutorial_type.ToString(), value);
		}

		if(core == false)
		{
			return;
		}

		if(m_tutorial_stack.Count > 0)
		{
			m_tutorial_stack[0].dismiss();
		}

		Main.IsSavingEnabled = true;

		if(m_ui_lockdown != null)
		{
			UIManager.HUDBottom.enable_input(m_ui_lockdown);
			UIManager.HUDTop.enable_input(m_ui_lockdown);
			UIManager.Toaster.enable_input(m_ui_lockdown);

			Destroy(m_ui_lockdown);
		}
	}

	/// <summary>
	/// Compares exact types against a fixed list of seven, so a subclass of a listed type is not
	/// treated as core.
	/// </summary>
	public bool is_core_tutorial(Type type)
	{
		if(typeof(TutorialScreenMachine00) == type ||
		   typeof(TutorialHUDBottomGrab00) == type ||
		   typeof(TutorialHUDBottomGrab01) == type ||
		   typeof(TutorialJoystick00) == type ||
		   typeof(TutorialJoystick01) == type ||
		   typeof(TutorialToastPrizeLine00) == type ||
		   typeof(TutorialToastPrizeLine01) == type)
		{
			return true;
		}
		return false;
	}

	public bool has_completed_tutorial(TutorialBase tutorial)
	{
		return SaveSystem.get_bool(TUTORIAL_PREFIX_SAVE_KEY + tutorial.GetType().ToString());
	}
	/// <summary>
	/// Prerequisite form: if U is not complete, T's flag is cleared first, so T reads as complete
	/// only when U is too. This write to the save flag happens even when T was already false.
	/// </summary>
	public bool has_completed_tutorial<T, U>() where T:TutorialBase where U:TutorialBase
	{
		if(this.has_completed_tutorial<U>() == false)
		{
			SaveSystem.set_bool(TUTORIAL_PREFIX_SAVE_KEY + typeof(T).ToString(), false);
		}

		return this.has_completed_tutorial<T>();
	}
	public bool has_completed_tutorial<T>() where T:TutorialBase
	{
		return SaveSystem.get_bool(TUTORIAL_PREFIX_SAVE_KEY + typeof(T).ToString());
	}
	/// <summary>
	/// Does nothing unless T is marked complete. Otherwise it clears the flag and uses reflection
	/// to call a public static parameterless "register" on T, so the tutorial subscribes to its
	/// triggers again.
	/// </summary>
	public void reset_tutorial<T>() where T:TutorialBase
	{
		if(this.has_completed_tutorial<T>() == false)
		{
			return;
		}

		SaveSystem.set_bool(TUTORIAL_PREFIX_SAVE_KEY + typeof(T).ToString(), false);

		Type tutorial_type = typeof(T);
		MethodInfo register = tutorial_type.GetMethod("register");

		if(register != null)
		{
			register.Invoke(null, null);
		}
	}
	public void skip_tutorial<T>() where T:TutorialBase
	{
		SaveSystem.set_bool(TUTORIAL_PREFIX_SAVE_KEY + typeof(T).ToString(), true);
	}

	/// <summary>
	/// Completed tutorials are skipped. A missing prefab returns silently, and the instance is
	/// parented under the root before show() runs.
	/// </summary>
	public void show_tutorial<T>() where T:TutorialBase
	{
		if(has_completed_tutorial<T>() == true)
		{
			return;
		}

		TutorialBase tutorial = UIPrefabReferences.instantiate<T>(true);

		if(tutorial == null)
		{
			return;
		}

		GameHelper.add_child_to_parent(tutorial.transform, m_tutorials_root);

		tutorial.show();
	}

	public bool is_active<T>() where T:TutorialBase
	{
		return MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_tutorials_root);
	}
	/// <summary>
	/// True if the input lock exists, any stacked tutorial is showing, or UIManager finds an active
	/// TutorialBase under the root.
	/// </summary>
	public bool is_any_active()
	{
		if(m_ui_lockdown != null)
		{
			return true;
		}

		foreach(TutorialBase tutorial in m_tutorial_stack)
		{
			if(tutorial.IsShowing == true)
			{
				return true;
			}
		}

		return this.is_active<TutorialBase>();
	}
	public void navigate_backwards()
	{
		if(m_tutorial_stack.Count == 0)
		{
			return;
		}

		m_tutorial_stack[m_tutorial_stack.Count - 1].navigate_backwards();
	}

	/// <summary>
	/// The default duration keeps the focus until the target goes away or
	/// remove_focus_on_world_object runs. The arrow is created only once and reused on later calls,
	/// and the world light is dimmed for the length of the focus.
	/// </summary>
	public void focus_on_world_object(WorldObject target, float duration = float.MaxValue)
	{
		if(m_arrow_prefab == null || target == null)
		{
			return;
		}

		m_current_focus_object = target;
		m_current_focus_object.add_material(m_focus_material);
		m_current_focus_object.MeshLayer = LayerDefinitions.Tutorial;

		if(m_arrow == null)
		{
			GameObject arrow = Instantiate(m_arrow_prefab.gameObject) as GameObject;
			m_arrow = arrow.GetComponent<TutorialArrow>();
			GameHelper.add_child_to_parent(m_arrow.transform, MonoBehaviourSingleton<TutorialManager>.Instance.m_tutorials_root);
		}

		MonoBehaviourSingleton<LightForWorld>.Instance.Intensity = m_intensity_for_world_light;

		StartCoroutine(focus_coroutine(duration));
	}
	/// <summary>
	/// Reverts the world light, hides the pulsing light, returns the mesh to the WorldObject layer
	/// and destroys the arrow.
	/// </summary>
	public void remove_focus_on_world_object()
	{
		MonoBehaviourSingleton<LightForWorld>.Instance.revert();
		m_light.gameObject.SetActive(false);

		if(m_current_focus_object != null)
		{
			m_current_focus_object.MeshLayer = LayerDefinitions.WorldObject;
			m_current_focus_object = null;
		}

		if(m_arrow != null)
		{
			Destroy(m_arrow.gameObject);
		}
		m_arrow = null;
	}
	/// <summary>
	/// Runs once per fixed update and ends when the focus object is cleared or the duration runs
	/// out, then tears the focus down.
	/// </summary>
	private IEnumerator focus_coroutine(float duration)
	{
		m_light.gameObject.SetActive(true);

		while(m_current_focus_object != null && duration > 0.0f)
		{
			// Anchors the arrow at the top of the collider bounds. The point goes from world to
			// screen through the main camera, then back into UI-camera world space with z dropped.
			Vector3 anchor = m_current_focus_object.transform.position + new Vector3(0.0f, m_current_focus_object.collider.bounds.extents.y, 0.0f);
			Vector3 screen_position = Main.Camera.WorldToScreenPoint(anchor);

			m_arrow.Visual.transform.position = (Vector2)UICamera.mainCamera.ScreenToWorldPoint(screen_position);

			// The direction flips only after a bound is crossed, so intensity can overshoot min or
			// max by up to one step before turning.
			if(m_light.intensity > m_light_intensity_max)
			{
				m_light_increasing = false;
			}
			else if(m_light.intensity < m_light_intensity_min)
			{
				m_light_increasing = true;
			}

			m_light.intensity += m_light_intensity_rate * (m_light_increasing == true ? MathHelper.FLOAT_POSITIVE_UNIT : MathHelper.FLOAT_NEGATIVE_UNIT);

			// Time spent while the world is paused does not count toward the duration.
			if(Main.IsWorldPaused == false)
			{
				duration -= Time.deltaTime;
			}

			yield return new WaitForFixedUpdate();
		}

		remove_focus_on_world_object();
	}

	/// <summary>
	/// Plays the fade tweens forward only for tutorials that use a faded background. The stack
	/// ignores duplicates.
	/// </summary>
	private void on_tutorial_show_listener(TutorialBase tutorial)
	{
		if(tutorial.UsesFadedBackground == true)
		{
			UIHelper.play_tweens(m_tween_fade_background, true, false);
		}

		if(tutorial != null && m_tutorial_stack.Contains(tutorial) == false)
		{
			m_tutorial_stack.Add(tutorial);
		}
	}
	/// <summary>
	/// The fade tweens play in reverse on every dismiss, whether or not this tutorial faded the
	/// background. Dismissing a tutorial always marks it complete.
	/// </summary>
	private void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		UIHelper.play_tweens(m_tween_fade_background, false, false);

		if(tutorial != null && m_tutorial_stack.Contains(tutorial) == true)
		{
			m_tutorial_stack.Remove(tutorial);
		}

		SaveSystem.set_bool(TUTORIAL_PREFIX_SAVE_KEY + tutorial.GetType().ToString(), true);

		// Only the TutorialToastPrizeLine01 dismiss, with saving still off, re-enables saving and
		// releases the input lock.
		if(tutorial is TutorialToastPrizeLine01 && Main.IsSavingEnabled == false && has_completed_tutorial<TutorialToastPrizeLine01>() == true)
		{
			Main.IsSavingEnabled = true;

			if(m_ui_lockdown != null)
			{
				UIManager.HUDBottom.enable_input(m_ui_lockdown);
				UIManager.HUDTop.enable_input(m_ui_lockdown);
				UIManager.Toaster.enable_input(m_ui_lockdown);

				Destroy(m_ui_lockdown);
			}
		}

        // Fires the "TutorialComplete" analytics event on every later tutorial dismiss once
        // TutorialToastPrizeLine01 is complete, not just once.
        if (null != tutorial && has_completed_tutorial<TutorialToastPrizeLine01>())
        {
            AppsFlyer.track_event("TutorialComplete");
        }
	}

	private void on_hud_bottom_show_listener()
	{
		// Unsubscribes itself first, so the lock is created at most once per subscription made in
		// Start.
		HUDBottom.on_hud_bottom_show_event -= on_hud_bottom_show_listener;

		if(has_completed_tutorial<TutorialToastPrizeLine01>() == false)
		{
			m_ui_lockdown = new GameObject();
			m_ui_lockdown.name = "TutorialManager::UILockdown";
			UIManager.HUDBottom.disable_input(m_ui_lockdown);
			UIManager.HUDTop.disable_input(m_ui_lockdown);
			UIManager.Toaster.disable_input(m_ui_lockdown);
		}
	}
	private void on_hud_bottom_claws_clicked_listener()
	{
		// Requires the claw capsule to be unlocked, exactly one claw owned and no claws sold. If
		// no spawned object carries a claw capsule, Find returns null and the focus call returns
		// early.
		if(MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Claw) == true && MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count == 1 && Statistics.NumClawSold == 0)
		{
			focus_on_world_object(MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.Find(x => x.LootReference is LootCapsuleClaw), m_default_target_duration);
		}
	}

	private void Start()
	{
		// Saving is allowed only after the last core tutorial is complete.
		Main.IsSavingEnabled = has_completed_tutorial<TutorialToastPrizeLine01>();

		HUDBottom.on_button_claws_clicked_event += on_hud_bottom_claws_clicked_listener;
		HUDBottom.on_hud_bottom_show_event += on_hud_bottom_show_listener;

		TutorialBase.on_tutorial_show_event += on_tutorial_show_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}
	private void Awake()
	{
		// Sets the singleton here, so code that reaches TutorialManager through Instance,
		// including the Overlay getter, finds this object.
		MonoBehaviourSingleton<TutorialManager>.Instance = this;
	}
}
