// Stand-in for UnityEngine.SceneManagement and UnityEngine.EventSystems. A scene's objects are built by the host
// through SceneManager.sceneBuilder (the engine has no scene files here). A Single load destroys every object that is
// not kept with DontDestroyOnLoad; an additive load adds its objects; UnloadSceneAsync destroys that scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        internal int handle;
    }

    public static class SceneManager
    {
        /// <summary>Host: scene names in build order (the build index is the position in this list).</summary>
        public static string[] buildScenes = new string[0];
        /// <summary>Host: builds the objects of the named scene; called as the scene loads.</summary>
        public static Action<string> sceneBuilder;
        /// <summary>Raised after a scene's objects were built.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static int nextHandle = 1;
        internal static int activeHandle = 1;
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(Scene scene, LoadSceneMode mode, AsyncOperation op)> pending = new List<(Scene, LoadSceneMode, AsyncOperation)>();

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(buildScenes[sceneBuildIndex], LoadSceneMode.Single); }

        // As in Unity, LoadScene takes effect at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(buildScenes[sceneBuildIndex], mode); }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            var scene = new Scene { name = sceneName, buildIndex = Array.IndexOf(buildScenes, sceneName), handle = nextHandle++ };
            var op = new AsyncOperation();
            pending.Add((scene, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            foreach (Scene s in loaded.Where(s => s.buildIndex == sceneBuildIndex).ToList()) Unload(s);
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(Array.IndexOf(buildScenes, sceneName));
        }

        static void Unload(Scene s)
        {
            foreach (GameObject go in GameObject.live.Where(g => g.sceneHandle == s.handle && g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
                EngineLoop.DestroyNow(go);
            loaded.Remove(s);
            if (activeHandle == s.handle && loaded.Count > 0) activeHandle = loaded[loaded.Count - 1].handle;
        }

        /// <summary>Loads the scenes asked for since the last frame (called by EngineLoop at the start of a frame).</summary>
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (scene, mode, op) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in GameObject.live.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
                        EngineLoop.DestroyNow(go);
                    loaded.Clear();
                }
                loaded.Add(scene);
                int before = activeHandle;
                activeHandle = scene.handle;
                sceneBuilder?.Invoke(scene.name);
                if (mode == LoadSceneMode.Additive) activeHandle = before;
                op.Complete();
                sceneLoaded?.Invoke(scene, mode);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}
