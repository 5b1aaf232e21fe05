// Engine stand-in: UnityEngine.SceneManagement. Scene files are not written: loading a level by
// name makes a root object holding the scene class of that name (Scene.<Name>), as the saved
// scene would, built from the view assets/scene/<Name>.prefab where the scene holds more objects.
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
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }
    }

    public static class SceneManager
    {
        private class Pending
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public bool Done;
        }

        private static readonly List<Pending> s_Pending = new List<Pending>();
        private static string s_Active;
        internal static float s_LoadTime;

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Active = null;
            s_LoadTime = 0f;
        }

        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.m_Name = s_Active;
            return scene;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode).Operation;
        }

        private static Pending Queue(string sceneName, LoadSceneMode mode)
        {
            Pending pending = new Pending();
            pending.Name = sceneName;
            pending.Mode = mode;
            pending.Operation = new AsyncOperation();
            pending.Operation.m_IsDone = () => pending.Done;
            s_Pending.Add(pending);
            return pending;
        }

        /// <summary>Loads the scenes asked for during the last frame.</summary>
        internal static void LoadPending()
        {
            while (s_Pending.Count > 0)
            {
                Pending pending = s_Pending[0];
                s_Pending.RemoveAt(0);
                Load(pending.Name, pending.Mode);
                pending.Done = true;
            }
        }

        internal static void Load(string sceneName, LoadSceneMode mode, Action build = null)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in Player.s_Roots.ToArray())
                {
                    if (!root.m_DontDestroyOnLoad)
                        Player.DestroyNow(root);
                }
                s_Active = sceneName;
                s_LoadTime = Time.time;
            }
            // A name with no scene class and no view still loads here, as an empty root named
            // after it. Unity refuses a scene that is not in the build settings and logs an error.
            Type sceneType = Assets.FindType("Scene." + sceneName);
            string view = System.IO.Path.Combine(Assets.BundleFolder("scene"), sceneName + ".prefab");
            GameObject viewRoot = System.IO.File.Exists(view) ? ViewLoader.Load(view, sceneName, false) : null;
            Player.BuildSaved(delegate
            {
                GameObject root = viewRoot ?? new GameObject(sceneName);
                if (sceneType != null && typeof(Component).IsAssignableFrom(sceneType) && root.GetComponent(sceneType) == null)
                    root.AddComponent(sceneType);
                if (build != null)
                    build();
            });
            Debug.Log("[SceneManager] loaded " + sceneName);
        }
    }
}
