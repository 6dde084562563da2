using System;
using System.Collections.Generic;
using pure.assetdb;
using pure.lua;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.debug;
using XLua;

namespace game.scene
{
    /// <summary>
    /// The scene being played, the places entered so far, the special modes the scene is in, and
    /// the lockers (plots, locked trees) that hold the scene until they are removed.
    /// </summary>
    [LuaCallCSharp]
    [LuaNameSpace]
    public static partial class SceneManager
    {
        private static readonly HashSet<IControlBlocker> s_lockers = new HashSet<IControlBlocker>();
        private static readonly HashSet<int> s_entered = new HashSet<int>();
        private static SceneEntity s_current;
        /// <summary>
        /// Starts at the best level (IsoRenderQueue_Dll.GraphicLevel.Good) until the settings lower it.
        /// </summary>
        private static int s_qualityLevel = 3;

        /// <summary>
        /// Setting a new scene keeps the old one as its previous and records its place as entered.
        /// </summary>
        public static SceneEntity current
        {
            get => s_current;
            set
            {
                if (s_current == value) return;
                if (value != null)
                {
                    value.previous = s_current;
                    s_entered.Add(value.placeId);
                }

                s_current = value;
                allStarterFinished = false;
            }
        }

        /// <summary>
        /// The place id of the current scene, -1 when there is none.
        /// </summary>
        public static int currentSceneId => s_current != null ? s_current.placeId : -1;

        /// <summary>
        /// Whether the current scene has finished loading and plays.
        /// </summary>
        public static bool running => s_current != null && s_current.runing;

        private static bool s_loaded;

        /// <summary>
        /// Whether there is a scene for the entities to live in: false from the start of a switch
        /// until the new scene is loaded.
        /// </summary>
        public static bool ready => s_loaded && s_current != null && !s_current.isDisposed;

        /// <summary>
        /// Lua's "scene_teleport" function is asked to go through the teleport.
        /// </summary>
        private const string lua_teleport = "scene_teleport";

        /// <summary>
        /// Set once the current scene has started everything it starts; cleared by a new scene.
        /// </summary>
        public static bool allStarterFinished { get; set; }

        /// <summary>
        /// The modes of all lockers that hold the scene.
        /// </summary>
        public static SceneSpecialMode specialMode
        {
            get
            {
                SceneSpecialMode mode = SceneSpecialMode.None;
                foreach (var l in s_lockers)
                {
                    mode |= l.sceneMode;
                }
                return mode;
            }
        }

        /// <summary>
        /// Told the new graphics quality level when it changes.
        /// </summary>
        public static event Action<int> onQualityLevelChange;

        /// <summary>
        /// The graphics quality level; scene parts of a higher graphics level are left out.
        /// </summary>
        public static int qualityLevel
        {
            get => s_qualityLevel;
            set
            {
                if (s_qualityLevel == value) return;
                s_qualityLevel = value;
                onQualityLevelChange?.Invoke(value);
            }
        }

        /// <summary>
        /// Starts a switch to the scene data names: the new scene runs the machine the data names
        /// and disposes the previous one through it. Gives null when the machine is not found.
        /// </summary>
        public static SceneEntity Load(ISceneData data, Action<int> listener)
        {
            if (!MachineFileUtils.TryGet(data.machine, out CpxController source))
            {
                GlobalLogger.Error($"scene machine {data.machine} not found");
                return null;
            }
            var scene = new SceneEntity(data) { listener = listener };
            s_loaded = false;
            current = scene;
            data.id = scene.id;
            scene.disposeEvent.AddListener(() => GameTicker.mainThreadTicker.Remove(scene));
            GameTicker.mainThreadTicker.Add(scene);
            scene.runtimeController.ChangeSource(source);
            return scene;
        }

        public static void CallSceneLoaded()
        {
            s_loaded = true;
        }

        public static void CallSceneStart()
        {
            s_current?.Invoke(SceneEventType.Started);
        }

        public static void Teleport(long id)
        {
            var f = LuaManager.GetFunction(lua_teleport);
            if (f != null)
                f.Action(id);
            else
                GlobalLogger.Error(lua_teleport + " is nil");
        }

        public static bool HasEnterScene(int sceneId)
        {
            return s_entered.Contains(sceneId);
        }

        /// <summary>
        /// A locker counts once however often it is added.
        /// </summary>
        public static void AddLocker(IControlBlocker locker)
        {
            s_lockers.Add(locker);
        }

        public static void RemoveLocker(IControlBlocker locker)
        {
            s_lockers.Remove(locker);
        }

        public static int GetLockerCount()
        {
            return s_lockers.Count;
        }
    }
}
