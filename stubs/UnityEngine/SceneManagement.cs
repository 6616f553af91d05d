// Stand-in for the Unity engine: scenes. Scene files are not written; the host builds each scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        internal string scene;
        internal bool unload;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        /// <summary>Raised after a load, when the host builds the new scene's objects.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Every load here is single-mode, so the active scene is the one scene loaded.</summary>
        public static int sceneCount => 1;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        /// <summary>The load happens at the end of a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { scene = sceneName };
            pending.Add(op);
            return op;
        }

        /// <summary>Destroys the scene's objects at the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName, unload = true };
            pending.Add(op);
            return op;
        }

        internal static void Reset(string sceneName)
        {
            pending.Clear();
            sceneLoaded = null;
            Activate(sceneName);
        }

        static void Activate(string sceneName)
        {
            active = new Scene { name = sceneName };
            if (!Application.levels.Contains(sceneName)) Application.levels.Add(sceneName);
        }

        /// <summary>Step 9 of the frame: the first load whose activation is allowed, and any unload.</summary>
        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in new List<AsyncOperation>(pending))
            {
                if (!op.allowSceneActivation) continue;
                pending.Remove(op);
                if (op.unload)
                {
                    if (op.scene == active.name) World.Clear();
                    op.isDone = true;
                    continue;
                }
                World.Clear();
                pending.RemoveAll(other => !other.unload);
                Activate(op.scene);
                op.isDone = true;
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
                return;
            }
        }
    }
}
