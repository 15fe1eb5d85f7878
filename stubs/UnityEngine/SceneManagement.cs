// Stand-in for the game engine's scene loading. A load replaces every object but those kept with
// DontDestroyOnLoad, and the host fills the new scene by its name from sceneLoaded; an asynchronous
// load holds at 0.9 until its activation is allowed. Written for this project; not the engine's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; }

        internal AsyncOperation() { allowSceneActivation = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;

        public string name { get { return sceneName; } }
        public bool isLoaded { get { return handle != 0 && handle == SceneManager.active.handle; } }
    }

    public static class SceneManager
    {
        internal static Scene active;
        static int handles;
        static List<AsyncOperation> loads = new List<AsyncOperation>();

        /// <summary>Raised while a loaded scene is built; the host creates its objects here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads the scene at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            loads.Add(new AsyncOperation { sceneName = sceneName, progress = 0.9f });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            loads.Add(op);
            return op;
        }

        public static Scene GetActiveScene() { return active; }

        public static Scene GetSceneByName(string name)
        {
            return active.sceneName == name ? active : new Scene { sceneName = name };
        }

        /// <summary>False when the scene is not loaded yet.</summary>
        public static bool SetActiveScene(Scene scene) { return scene.isLoaded; }

        internal static void ProcessLoads()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                }
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    Load(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        static void Load(string sceneName)
        {
            Engine.UnloadScene();
            active = new Scene { handle = ++handles, sceneName = sceneName };
            Scene scene = active;
            Engine.Build(() =>
            {
                UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
                if (handler != null) handler(scene, LoadSceneMode.Single);
            });
        }

        internal static void Reset()
        {
            active = new Scene();
            loads = new List<AsyncOperation>();
            sceneLoaded = null;
        }
    }
}
