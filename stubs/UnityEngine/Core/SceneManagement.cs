// Stand-in for the Unity engine: UnityEngine.SceneManagement (one loaded scene at a time; loading a scene unloads the
// roots not kept by DontDestroyOnLoad and completes its AsyncOperation on the next frame).
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal string m_Name;

        public string name => m_Name;
        public string path => m_Name;
        public int handle => m_Handle;
        public int buildIndex => -1;
        public bool isLoaded => m_Handle != 0;
        public bool IsValid() => m_Handle != 0;

        public GameObject[] GetRootGameObjects()
        {
            var r = new System.Collections.Generic.List<GameObject>();
            foreach (GameObject g in World.Roots()) if (g.scene == this) r.Add(g);
            return r.ToArray();
        }

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        private static int s_NextHandle = 2;
        private static Scene s_Active = new Scene { m_Handle = 1, m_Name = "SampleScene" };
        internal static readonly Scene DontDestroyScene = new Scene { m_Handle = -1, m_Name = "DontDestroyOnLoad" };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => 1;
        public static Scene GetActiveScene() => s_Active;
        public static Scene GetSceneAt(int index) => s_Active;
        public static Scene GetSceneByName(string name) => s_Active.m_Name == name ? s_Active : default;
        public static Scene GetSceneByPath(string scenePath) => s_Active.m_Name == scenePath ? s_Active : default;
        public static bool SetActiveScene(Scene scene) => scene == s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene old = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                World.UnloadScene();
                sceneUnloaded?.Invoke(old);
                s_Active = new Scene { m_Handle = s_NextHandle++, m_Name = sceneName };
                Time.s_LevelLoadTime = Time.time;
                activeSceneChanged?.Invoke(old, s_Active);
            }
            sceneLoaded?.Invoke(s_Active, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            LoadScene(sceneName, mode);
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);
    }
}
