// Stand-in for Unity's scene loading (Application.LoadLevel, LoadLevelAsync, AsyncOperation) and CaptureScreenshot.
// The Host registers a builder per scene; a load destroys the root objects not kept by DontDestroyOnLoad, then runs
// the builder. LoadLevel loads during the frame it is called in (before LateUpdate); LoadLevelAsync loads in a later
// frame, once allowSceneActivation is true, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Application
    {
        internal static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();

        // Host side: scenes are numbered in the order they are registered, as in the build settings.
        public static void RegisterScene(string name, Action build) { s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void LoadLevel(int index) { AsyncOperation.Queue(index, false); }
        public static void LoadLevel(string name) { AsyncOperation.Queue(s_scenes.FindIndex(x => x.Key == name), false); }
        public static AsyncOperation LoadLevelAsync(string name) { return AsyncOperation.Queue(s_scenes.FindIndex(x => x.Key == name), true); }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            Debug.Log("CaptureScreenshot: nothing is rendered here, no file written for " + filename);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
        private readonly int m_scene;
        private readonly int m_frame;
        private readonly bool m_async;

        static AsyncOperation()
        {
            PlayerLoop.FrameUpdate += update_loads;
        }

        internal AsyncOperation(int scene, bool async)
        {
            m_scene = scene;
            m_async = async;
            m_frame = Time.frameCount;
            allowSceneActivation = true;
        }

        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; }

        internal override bool KeepWaiting { get { return !isDone; } }

        internal static AsyncOperation Queue(int scene, bool async)
        {
            AsyncOperation operation = new AsyncOperation(scene, async);
            if (scene < 0 || scene >= Application.s_scenes.Count)
            {
                Debug.LogError("Level " + scene + " couldn't be loaded because it has not been added to the build settings.");
                operation.isDone = true;
                operation.progress = 1f;
            }
            else
            {
                s_loads.Add(operation);
            }
            return operation;
        }

        internal static AsyncOperation Done()
        {
            AsyncOperation operation = new AsyncOperation(-1, false);
            operation.isDone = true;
            operation.progress = 1f;
            return operation;
        }

        // One scene at a time, in the order asked for.
        private static void update_loads()
        {
            while (s_loads.Count > 0)
            {
                AsyncOperation operation = s_loads[0];
                if (operation.m_async && (!operation.allowSceneActivation || operation.m_frame >= Time.frameCount))
                {
                    operation.progress = 0.9f;
                    return;
                }
                s_loads.RemoveAt(0);
                foreach (GameObject go in GameObject.AllGameObjects)
                {
                    if (!go.m_destroyed && go.transform.parent == null && !go.m_dont_destroy_on_load)
                    {
                        Object.DestroyImmediate(go);
                    }
                }
                Application.s_scenes[operation.m_scene].Value();
                operation.progress = 1f;
                operation.isDone = true;
            }
        }
    }
}
