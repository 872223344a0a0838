// Stand-in for NGUI's EventDelegate: a callback, or a method (by name, no parameters) of a target behaviour.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public bool Execute()
    {
        if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            // Only an instance method with no parameters is found here; NGUI's EventDelegate can
            // also bind methods that take parameters, passing its serialized parameter list.
            MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, System.Type.EmptyTypes, null);
            if (m != null) mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, m);
        }
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    /// <summary>
    /// This stub has no one-shot delegates, so every entry stays in the list after it runs, whereas
    /// NGUI removes one-shot entries once they have run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }
}
