using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class responsible for responding to clicks on the attached object and communicating with objects through EventDelegates. Should
/// be attached to a Collider, and mimics NGUIs UIButton class.
/// </summary>
public class InputMessenger : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    public SoundType m_click_sound = SoundType.None;

    /// <summary>
    /// Assignable delegates that are executed on click.
    /// </summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Function called whenever the user input is detected by InputHandler.
    /// </summary>
    private void on_input_listener(InputEventData data)
	{
        if (data.Phase == TouchPhase.Began && data.TouchedObject == gameObject) {
			
            EventDelegate.Execute(onClick);
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_click_sound);
        }
    }

    private void OnDestroy()
    {
        InputHandler.on_input_event -= on_input_listener;
    }

    /// <summary>
    /// Function called once at startup.
    /// </summary>
    private void Awake()
	{
		InputHandler.on_input_event += on_input_listener;
	}
}
