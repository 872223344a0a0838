// Stand-in for Unity's player loop: the Host calls Step once a frame with a simulated time step.
// Order in a frame: Start for new behaviours, FixedUpdate passes (each followed by WaitForFixedUpdate coroutines and
// the FixedStep event), Start, Update, coroutines (null, WaitForSeconds, ...), FrameUpdate event, LateUpdate,
// WaitForEndOfFrame coroutines, then the Destroy calls of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
        static readonly List<Object> s_destroy_queue = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> s_delayed = new List<KeyValuePair<double, Object>>();
        internal static bool s_quitting;

        public static event Action FixedStep;
        public static event Action FrameUpdate;

        public static bool IsQuitting { get { return s_quitting; } }

        // While true, new GameObjects (and clones) are assets: outside the scene, without messages (prefabs).
        public static bool BuildingAssets { get; set; }

        public static void Step(float deltaTime)
        {
            Time.s_frame++;
            Time.s_unscaled_delta = deltaTime;
            Time.s_unscaled_time += deltaTime;
            Time.s_delta = deltaTime * Time.timeScale;
            Time.s_time += Time.s_delta;
            RunStarts();
            double fixed_delta = Time.fixedDeltaTime;
            // No cap on passes: a long step runs as many fixed passes as fit, whereas Unity limits
            // the fixed time caught up per frame through Time.maximumDeltaTime.
            while (fixed_delta > 0 && Time.s_fixed_time + fixed_delta <= Time.s_time + 1E-06)
            {
                Time.s_fixed_time += fixed_delta;
                Time.s_in_fixed = true;
                try
                {
                    Call("FixedUpdate");
                    // These coroutines resume before FixedStep, that is before the physics step
                    // and its trigger messages; in Unity, WaitForFixedUpdate resumes after them.
                    Resume(Coroutine.Wait.Fixed);
                    if (FixedStep != null) FixedStep();
                }
                finally
                {
                    Time.s_in_fixed = false;
                }
            }
            RunStarts();
            Call("Update");
            Resume(Coroutine.Wait.Frame);
            if (FrameUpdate != null) FrameUpdate();
            Call("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            for (int i = s_delayed.Count - 1; i >= 0; i--)
            {
                if (s_delayed[i].Key > Time.s_time) continue;
                s_destroy_queue.Add(s_delayed[i].Value);
                s_delayed.RemoveAt(i);
            }
            while (s_destroy_queue.Count > 0)
            {
                Object[] batch = s_destroy_queue.ToArray();
                s_destroy_queue.Clear();
                foreach (Object o in batch) Object.DestroyNow(o);
            }
        }

        public static void SetApplicationPause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.m_awoken && mb.gameObject.activeInHierarchy) mb.Send(message, arg);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f) s_delayed.Add(new KeyValuePair<double, Object>(Time.s_time + delay, obj));
            else s_destroy_queue.Add(obj);
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started || !mb.m_live_enabled || mb.m_destroyed) continue;
                    mb.m_started = true;
                    again = true;
                    mb.Send("Start", null);
                }
            }
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && mb.m_live_enabled && !mb.m_destroyed) mb.Send(message, null);
            }
        }

        static void Resume(Coroutine.Wait pass)
        {
            foreach (Coroutine c in s_routines.ToArray())
            {
                if (c.m_done) continue;
                bool ready = pass == Coroutine.Wait.Frame ? c.m_wait != Coroutine.Wait.Fixed && c.m_wait != Coroutine.Wait.EndOfFrame && c.Ready : c.m_wait == pass;
                if (ready) c.Advance();
            }
            s_routines.RemoveAll(c => c.m_done);
        }
    }
}
