// Shared by the outside-service stand-ins (device, store, network, Facebook, Google Play Games): those services answer
// asynchronously, so each stand-in posts its answer here and it is delivered on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceQueue : MonoBehaviour
{
    private static ServiceQueue s_instance;
    private readonly List<Action> m_answers = new List<Action>();

    public static void post(Action answer)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("ServiceQueue");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<ServiceQueue>();
        }
        s_instance.m_answers.Add(answer);
    }

    private void Update()
    {
        Action[] answers = m_answers.ToArray();
        m_answers.Clear();
        foreach (Action answer in answers)
        {
            answer();
        }
    }
}
