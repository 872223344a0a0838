using System;
using UnityEngine;

// Unity's frame events for objects that are not MonoBehaviours.
public class UnityEventManager : MonoBehaviourSingleton<UnityEventManager>
{
    public event Action<float> on_unity_update_event;

    private void Update()
    {
        if (on_unity_update_event != null)
        {
            on_unity_update_event(Time.deltaTime);
        }
    }
}
