// Stand-in for the Unity engine (written from what src/ calls, not Unity's code): time, input, logging,
// settings and scene loading.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, P, R }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public enum Space { World, Self }

    // A background load: progress rises over frames to 0.9 and holds there until activation is allowed.
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;

        internal void Step()
        {
            progress = Math.Min(0.9f, progress + 0.3f);
            if (progress >= 0.9f && allowSceneActivation)
            {
                progress = 1f;
                isDone = true;
                Host.loads.Remove(this);
                Host.pendingScene = scene;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Host.loads.Add(op);
            return op;
        }
    }
}
