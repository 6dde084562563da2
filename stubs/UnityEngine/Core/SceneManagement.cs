// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are names without content of their own; a single
// load unloads the roots not kept by DontDestroyOnLoad; the operations are done at once).
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// The path is the scene's name here, unlike Unity, where it is the scene file's asset path
        /// under Assets, ending in .unity.
        /// </summary>
        public string path => m_Name;
        public int handle => m_Handle;
        public bool isLoaded => SceneManager.IsLoaded(this);
        public bool IsValid() => m_Handle != 0;

        public GameObject[] GetRootGameObjects()
        {
            var r = new List<GameObject>();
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
        private static readonly List<Scene> s_Loaded = new List<Scene> { s_Active };
        internal static readonly Scene DontDestroyScene = new Scene { m_Handle = -1, m_Name = "DontDestroyOnLoad" };

        internal static bool IsLoaded(Scene scene) => s_Loaded.Contains(scene);
        public static Scene GetActiveScene() => s_Active;
        public static Scene GetSceneByPath(string scenePath) => s_Loaded.Find(x => x.m_Name == scenePath);

        // the stand-in's scenes hold no objects of their own: the host lays what the code looks up
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any name loads in this stub, whereas Unity logs an error and gives no operation for
            // a scene that is not in the build.
            var scene = new Scene { m_Handle = s_NextHandle++, m_Name = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                World.UnloadScene();
                s_Loaded.Clear();
                s_Active = scene;
            }
            s_Loaded.Add(scene);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            s_Loaded.Remove(scene);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
