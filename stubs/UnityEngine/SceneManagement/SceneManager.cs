// Stand-in for Unity's UnityEngine.SceneManagement: a registry of scene names to the set-up code in scenes/, single and additive loads (sync and async, with progress and allowSceneActivation) and the active scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }

    public static class SceneManager
    {
        private sealed class Load
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
        }

        private static readonly List<string> names = new List<string>();
        private static readonly Dictionary<string, Action> setUps = new Dictionary<string, Action>();
        private static readonly List<Load> loads = new List<Load>();

        // The host's build settings: each scene name with the code that lays out its objects.
        public static void Register(string name, Action setUp)
        {
            if (!setUps.ContainsKey(name))
            {
                names.Add(name);
            }
            setUps[name] = setUp;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveScene.name);
        }

        // Completes in the next frame, as in Unity.
        public static void LoadScene(string sceneName)
        {
            Queue(sceneName, LoadSceneMode.Single).progress = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode);
        }

        private static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!setUps.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            Load load = new Load { name = sceneName, mode = mode, operation = new AsyncOperation() };
            loads.Add(load);
            return load.operation;
        }

        internal static void Reset()
        {
            loads.Clear();
        }

        // Frame start: loads that are ready and allowed take place, in the order asked.
        internal static void ProcessLoads()
        {
            while (loads.Count > 0 && loads[0].operation.progress >= 0.9f && loads[0].operation.allowSceneActivation)
            {
                Load load = loads[0];
                loads.RemoveAt(0);
                SceneData scene = new SceneData(load.name, names.IndexOf(load.name), false);
                if (load.mode == LoadSceneMode.Single)
                {
                    Engine.UnloadAllScenes();
                    Engine.ActiveScene = scene;
                }
                Engine.BuildScene(scene, setUps[load.name]);
                load.operation.progress = 1f;
                load.operation.isDone = true;
                if (load.mode == LoadSceneMode.Single)
                {
                    Engine.Broadcast("OnLevelWasLoaded", new object[] { scene.buildIndex });
                }
            }
        }

        // Frame end: a load in the background reaches 0.9 after a frame.
        internal static void AdvanceLoads()
        {
            foreach (Load load in loads)
            {
                load.operation.progress = 0.9f;
            }
        }
    }
}
