// Stand-in for the Unity engine: the player loop. Stand-in-only entry points for a host program and tests:
// Player.RunFrame runs one frame; Player.SetFolders and SetPlatform set the folders and platform Application reports.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        private static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        private static readonly List<AsyncOperation> s_Watched = new List<AsyncOperation>();
        private static float s_FixedAccumulator;

        // Sets the folders Application.persistentDataPath and streamingAssetsPath report.
        public static void SetFolders(string persistentDataPath, string streamingAssetsPath)
        {
            Application.s_PersistentDataPath = persistentDataPath;
            Application.s_StreamingAssetsPath = streamingAssetsPath;
        }

        // Sets the platform Application.platform reports (a test plays a phone with it).
        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;

        // True once Application.Quit was called and the frame that called it has ended: the host stops running frames.
        public static bool quitRequested { get; private set; }

        // Makes asset loadable by Resources.Load(path).
        public static void AddResource(string path, Object asset) => Resources.s_Registry[path.Replace('\\', '/').Trim('/')] = asset;

        // Makes an AssetBundle holding assets (found by their names) loadable by AssetBundle.LoadFromFile(path).
        public static AssetBundle AddAssetBundle(string path, params Object[] assets)
        {
            var b = new AssetBundle(assets) { name = System.IO.Path.GetFileName(path) };
            AssetBundle.s_Registered[path.Replace('\\', '/')] = b;
            return b;
        }

        // Runs one frame of deltaTime seconds: FixedUpdate, Start, Update, coroutines, LateUpdate, canvas rebuild, end of frame, Destroy.
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            s_FixedAccumulator += Time.deltaTime;
            for (int i = 0; i < 8 && s_FixedAccumulator >= Time.fixedDeltaTime; i++)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                Lifecycle.RunStarts();
                Lifecycle.RunUpdate("FixedUpdate");
                Time.s_InFixed = false;
                Coroutine.Tick(1);
            }
            Lifecycle.RunStarts();
            Lifecycle.RunUpdate("Update");
            Lifecycle.RunInvokes();
            foreach (AsyncOperation op in s_Watched.ToArray()) if (op.TryFire()) s_Watched.Remove(op);
            Coroutine.Tick(0);
            Lifecycle.RunUpdate("LateUpdate");
            Canvas.ForceUpdateCanvases();
            Coroutine.Tick(2);
            Input.EndFrame();
            if (Application.s_QuitRequested && !quitRequested)
            {
                quitRequested = true;
                foreach (MonoBehaviour mb in World.Behaviours()) if (!mb.m_Destroyed) Lifecycle.Send(mb, "OnApplicationQuit");
            }
            foreach ((Object obj, float due) d in s_Destroys.ToArray())
            {
                if (d.due > Time.time) continue;
                s_Destroys.Remove(d);
                Object.DestroyNow(d.obj);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => s_Destroys.Add((obj, Time.time + delay));

        internal static void Watch(AsyncOperation op) { if (!s_Watched.Contains(op)) s_Watched.Add(op); }
    }
}
