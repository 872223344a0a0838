/*
 * Turns Unity mouse or touch input into one reused InputEventData per frame and broadcasts it
 * through static events, along with key-up events for Escape, Menu/Home and Enter. Update picks
 * the source: in the editor the left mouse button is emulated as touch 0, and on devices only the
 * first touch is read. Both paths raycast the current position against the layer mask built in
 * Awake to fill TouchedObject, then raise on_input_event.
 */
using UnityEngine;
using System;

/// <summary>
/// A class responsible for detecting player input.
/// </summary>
public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Raised on every frame while a press is tracked, including its Began and Ended frames;
    /// listeners read phase, positions and TouchedObject from the shared data object.
    /// </summary>
    public static event Action<InputEventData> on_input_event;
    public static event Action on_android_back_button_event;
    public static event Action on_android_menu_button_event;
	public static event Action on_enter_button_event;

	/// <summary>
	/// Screen-space distance in pixels under which a held mouse button counts as Stationary rather
	/// than Moved.
	/// </summary>
	private const float DEAD_ZONE = 1.0F;

    /// <summary>
    /// Process mouse based input.
    /// </summary>
    private void process_mouse()
	{
		/* yea yea, this isn't quite right
		 * The Input System can track mouse events using fingerId -1, 
		 * but it doesn't conform to standard platform touch or mouse input on all platforms. 
		 * <http://docs.unity3d.com/Manual/MultiTouch.html>
		 */
		if (Input.GetMouseButtonDown(0))
		{
			// A fresh press sets every position to the click point, so the deltas computed on
			// later frames start from zero.
			m_is_touching = true;
			Vector3 vector = Input.mousePosition;
			m_last_input_position = vector;
			m_input_event_data.CurrentTouchPosition = vector;
			m_input_event_data.TouchStartPosition = vector;
			m_input_event_data.StationaryPosition = vector;
			m_input_event_data.Phase = TouchPhase.Began;
			m_input_event_data.TouchID = 0;
		}
		else if (Input.GetMouseButton(0))
		{
			// Movement under DEAD_ZONE is treated as Stationary, and the stationary anchor moves
			// to the last reported position, so StationaryDelta measures drift since the mouse
			// last rested.
			if (Vector2.Distance(m_last_input_position, Input.mousePosition) < DEAD_ZONE)
			{
				m_input_event_data.Phase = TouchPhase.Stationary;
				m_input_event_data.StationaryPosition = m_input_event_data.CurrentTouchPosition;
			}
			else 
			{
				m_input_event_data.Phase = TouchPhase.Moved;
			}

			m_is_touching = true;
			m_last_input_position = m_input_event_data.CurrentTouchPosition;
            m_input_event_data.CurrentTouchPosition = Input.mousePosition;
            // TouchDelta is this frame's movement (current minus previous), but TotalTouchDelta
            // and StationaryDelta are anchor minus current, so their sign is the opposite: a drag
            // from (100,100) to (130,90) gives TotalTouchDelta (-30,10).
            m_input_event_data.TouchDelta = m_input_event_data.CurrentTouchPosition - m_last_input_position;
            m_input_event_data.TotalTouchDelta = m_input_event_data.TouchStartPosition - m_input_event_data.CurrentTouchPosition;
            m_input_event_data.StationaryDelta = m_input_event_data.StationaryPosition - m_input_event_data.CurrentTouchPosition;
		}
		else if (Input.GetMouseButtonUp(0))
		{
            // A release produces an Ended event only if a press was being tracked; positions stay
            // as they were on the last held frame.
            if (m_is_touching)
            {
                m_touch_released = true;
                m_input_event_data.Phase = TouchPhase.Ended;
            }
        }

        if (m_is_touching)
		{
            m_input_event_data.TouchedObject = GameHelper.get_object_from_screen_position(m_input_event_data.CurrentTouchPosition, m_layer_mask);

            if (on_input_event != null)
			{
				on_input_event(m_input_event_data);
			}

			// The flags are cleared only after the event fires, so the Ended phase is delivered
			// exactly once and nothing is sent until the next press.
			if (m_touch_released)
			{
				m_touch_released = false;
				m_is_touching = false;
			}
		}
	}

	/// <summary>
	/// Process touch based input.
	/// </summary>
	private void process_touch()
	{
		Touch touch = Input.GetTouch(0);

		// Only the start and stationary anchors are kept between frames; the frame delta comes
		// from Unity's own deltaPosition rather than from stored positions.
		if (touch.phase == TouchPhase.Began)
		{
			m_input_event_data.TouchStartPosition = touch.position;
			m_input_event_data.StationaryPosition = touch.position;
		} else if(touch.phase == TouchPhase.Stationary) {
			m_input_event_data.StationaryPosition = touch.position;
		}

		m_input_event_data.CurrentTouchPosition = touch.position;
		m_input_event_data.TouchDelta = touch.deltaPosition;
		m_input_event_data.TotalTouchDelta = m_input_event_data.TouchStartPosition - touch.position;
		m_input_event_data.StationaryDelta = m_input_event_data.StationaryPosition - touch.position;
		m_input_event_data.Phase = touch.phase;
		m_input_event_data.TouchID = 0;
        m_input_event_data.TouchedObject = GameHelper.get_object_from_screen_position(m_input_event_data.CurrentTouchPosition, m_layer_mask);

        // Fires on every frame that has at least one touch, whatever its phase, including Ended
        // and Canceled.
        if (on_input_event != null)
		{
			on_input_event(m_input_event_data);
		}

	}


	/// <summary>
	/// Function called every frame.
	/// </summary>
	private void Update()
	{
		// Key checks run only on Android and in the editor, so on other platforms the back, menu
		// and F2 screenshot handling never runs.
		if (Application.platform == RuntimePlatform.Android || Application.isEditor)
		{
			if (on_android_back_button_event != null && Input.GetKeyUp(KeyCode.Escape))
			{
				on_android_back_button_event();
			}
			if (on_android_menu_button_event != null)
			{
                if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.Home))
                {
                    on_android_menu_button_event();
                }
			}
			// Saves a screenshot at four times the screen resolution.
			if(Input.GetKeyUp(KeyCode.F2)) { // Take a screenshot
				Application.CaptureScreenshot("Screenshot.png", 4);
			}
		}

		// The editor reads the mouse and the Enter keys; any other runtime reads touches only when
		// one exists, because Input.GetTouch(0) needs touchCount above zero.
		if (Application.isEditor)
		{
            process_mouse();

			if (on_enter_button_event != null) {
				if (Input.GetKeyUp (KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
					on_enter_button_event ();
				}
			}
		} else {
            if (Input.touchCount > 0) {
		        process_touch();
            }
		}
	}

	/// <summary>
	/// Called before start, initializes/grabs references.
	/// </summary>
	private void Awake()
	{
        // Mask with only the TouchInput layer bit set, so the raycast in both input paths can hit
        // only objects on that layer.
        m_layer_mask = 1 << LayerDefinitions.TouchInput;
    }

    private int m_layer_mask;

	private bool m_is_touching = false; // Are we currently pressing down on the touch surface?
	private bool m_touch_released = false; // Was the press released on this update?
	private Vector2 m_last_input_position = MathHelper.VECTOR2_ZERO;
	/// <summary>
	/// One instance is reused and changed every frame; fields a path does not write keep their
	/// earlier values, e.g. a mouse Began frame leaves TouchDelta as it was.
	/// </summary>
	private InputEventData m_input_event_data = new InputEventData();
}
