using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs coroutines for other objects, so they go on while their owner is inactive; one per owner and label.
public class CoroutineManager : MonoBehaviourSingleton<CoroutineManager>
{
    private Dictionary<string, Coroutine> m_coroutines = new Dictionary<string, Coroutine>();

    public void start_coroutine(MonoBehaviour owner, string label, IEnumerator routine)
    {
        string key = owner.GetInstanceID() + ":" + label;
        Coroutine running;
        if (m_coroutines.TryGetValue(key, out running) && running != null)
        {
            StopCoroutine(running);
        }
        m_coroutines[key] = StartCoroutine(run(owner, key, routine));
    }

    // Ends with the routine or when its owner is destroyed.
    private IEnumerator run(MonoBehaviour owner, string key, IEnumerator routine)
    {
        while (owner != null && routine.MoveNext())
        {
            yield return routine.Current;
        }
        m_coroutines.Remove(key);
    }
}
