/*
 * Shows a claw model in the interface that can be spun by dragging and tapped to play its close
 * animation. set_claw_visual builds the model from save data, parents it under the model transform
 * and freezes the close clip at speed 0, so the animation moves only when its time is set by code.
 * Once InputEnabled is set true, touches reach on_input_listener: a drag that began on the input
 * collider rotates the model directly, and on release the measured speed feeds friction_coroutine,
 * which keeps spinning and slows down. Taps start animation_coroutine, which closes and reopens
 * the claw.
 */
using System.Collections;
using UnityEngine;

public class WidgetClawDisplay : MonoBehaviour
{
	#region Editor variables.

	[SerializeField] private Transform m_transform_claw_model;
	[SerializeField] private Collider m_input_collider;
	[SerializeField] private float m_claw_scale;
	[SerializeField] private float m_rotation_limit;
	[SerializeField] private float m_rotation_friction;
	[SerializeField] private float m_rotation_factor;

	#endregion

	#region Constants

	private const float DEFAULT_ROTATION = 25f;

	#endregion

	#region Private member variables.

	private ClawSaveData m_claw_data;
	private AnimationState m_animation_state;
	private float m_min_open;
	private float m_max_close;

	// Rotation speed determines the speed of the friction_coroutine().
	private float m_time_scrubbing_started;
	private float m_rotation_speed;
	private float m_rotation_direction;

	private const float DELTA_LIMIT = 5f;

	// Coroutine control variables.
	private bool m_friction_coroutine_active;
	private bool m_animation_coroutine_active;

	#endregion

	#region Public functions.

	/// <summary>
	/// Removing the listener before adding it keeps it subscribed at most once, however often true
	/// is set; false only unsubscribes.
	/// </summary>
	public bool InputEnabled
	{
		set
		{
			InputHandler.on_input_event -= on_input_listener;
			if(value)
			{
				InputHandler.on_input_event += on_input_listener;
			}
		}
	}

	public void on_claw_model_click()
	{
		// Taps are ignored until a claw has been set, and while the model still spins faster than
		// 1 degree per second.
		if(m_animation_state == null || m_rotation_speed > 1f)
		{
			return;
		}

		StartCoroutine(animation_coroutine());
	}

	public void set_claw_visual(ClawSaveData claw_data)
	{
		m_claw_data = claw_data;

		if(m_claw_data == null)
		{
			return;
		}

		ClawResourceDefinition claw_resource = MonoBehaviourSingleton<ClawManager>.Instance.get_resource_definition(m_claw_data.ResourceDefinitionID);

		if(claw_resource == null)
		{
			return;
		}

		ClawLogic claw = claw_resource.request_claw_logic();

		if(claw == null)
		{
			return;
		}

		// Apply materials.
		MonoBehaviourSingleton<ClawHelper>.Instance.apply_materials(claw.GetComponentsInChildren<MeshRenderer>(), claw_resource, m_claw_data);
	
		m_animation_state = claw.GetComponentInChildren<Animation>()[claw.CloseClipName];
		m_animation_state.enabled = true;
		m_animation_state.weight = 1f;
		m_animation_state.speed = 0f;

		// MinOpen and MaxClose are fractions of the clip length; for example 0.2 and 0.8 on a 2
		// second clip give times 0.4 and 1.6.
		m_min_open = claw.MinOpen * m_animation_state.length;
		m_max_close = claw.MaxClose * m_animation_state.length;

		m_rotation_speed = 0f;

		GameObject model = claw.gameObject;

		GameHelper.strip_down_to_visual_only(model);

		if(model == null)
		{
			return;
		}

		// Reset the transform.
		GameHelper.destroy_children(m_transform_claw_model);
		// Clearing the old model and the drag rotation first means the new model always starts at
		// the fixed 25 degree yaw.
		m_transform_claw_model.localRotation = MathHelper.QUATERNION_IDENTITY;

		model.transform.parent = m_transform_claw_model;
		model.transform.localPosition = MathHelper.VECTOR3_ZERO;
		model.transform.localRotation = Quaternion.AngleAxis(DEFAULT_ROTATION, Vector3.up);
		model.transform.localScale = MathHelper.VECTOR3_ONE * m_claw_scale;
		NGUITools.SetLayer(model, LayerDefinitions.Interface);
	}

	#endregion

	#region Private functions.

	private void on_input_listener(InputEventData data)
	{
		if(!gameObject.activeInHierarchy || m_claw_data == null) 
		{
			return;
		}

		if(data.Phase == TouchPhase.Ended)
		{
			if(m_time_scrubbing_started > 0f)
			{
				// Calculate the rotation speed, to be used to rotate in a decreasing amount.
				m_rotation_speed = Mathf.Abs(data.StationaryDelta.x * m_rotation_factor / (Time.time - m_time_scrubbing_started));
				m_rotation_speed = Mathf.Min(m_rotation_speed, m_rotation_limit);

				StartCoroutine(friction_coroutine());
			}
		}
		else if(data.Phase == TouchPhase.Began)
		{
			// A zero start time marks a touch that did not begin over this widget's collider, so
			// it neither rotates nor flicks the model.
			m_time_scrubbing_started = UICamera.hoveredObject != null && UICamera.hoveredObject.collider == m_input_collider ? Time.time : 0f;
			m_rotation_speed = 0f;
		}
		else if(data.Phase == TouchPhase.Stationary)
		{
			m_time_scrubbing_started = m_time_scrubbing_started > 0f ? Time.time : 0f;
		}
		else if(data.Phase == TouchPhase.Moved)
		{
			if(m_time_scrubbing_started > 0f)
			{
				m_rotation_direction = data.StationaryDelta.x > 0 ? 1 : -1;
				// Drag rotation is set from the total touch delta, so it replaces the current
				// angle rather than adding to it.
				m_transform_claw_model.localRotation = Quaternion.AngleAxis(data.TotalTouchDelta.x * m_rotation_factor, Vector3.up);
			}
		}
	}

	private IEnumerator friction_coroutine()
	{
		// Only one friction loop runs; a release while it runs only updates the shared speed and
		// direction that the running loop reads.
		if(m_friction_coroutine_active)
		{
			yield break;
		}

		m_friction_coroutine_active = true;

		while(m_friction_coroutine_active && m_rotation_speed > 0f)
		{
			// Each frame turns at most 180 degrees, and the speed falls by the friction times the
			// frame time until it reaches zero.
			float delta = Mathf.Clamp(m_rotation_speed * Time.deltaTime, 0f, 180f);
			m_transform_claw_model.Rotate(0f, delta * m_rotation_direction, 0f);

			// Smoothly drag down rotation.
			m_rotation_speed -= Time.deltaTime * m_rotation_friction;

			yield return new WaitForEndOfFrame();
		}

		m_friction_coroutine_active = false;
	}

	private IEnumerator animation_coroutine()
	{
		if(m_animation_coroutine_active)
		{
			yield break;
		}

		m_animation_coroutine_active = true;

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.RopeLoweringActivated);

		// Time steps forward clamped between the open and close limits, so a start below the open
		// limit jumps to it; after the close sound the same steps run back down to the open limit.
		while(m_animation_state.time < m_max_close)
		{
			yield return new WaitForFixedUpdate();
			m_animation_state.time = Mathf.Clamp(m_animation_state.time + Time.deltaTime, m_min_open, m_max_close);
		}

		// Play the claw closing sound.
		yield return new WaitForSeconds(0.5f);
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ClawOpenClose);

		while(m_animation_state.time > m_min_open)
		{
			yield return new WaitForFixedUpdate();
			m_animation_state.time = Mathf.Clamp(m_animation_state.time - Time.deltaTime, m_min_open, m_max_close);
		}

		m_animation_coroutine_active = false;
	}

	#endregion
}
