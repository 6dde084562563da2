using System;
using System.Collections.Generic;

namespace game.scene
{
    /// <summary>
    /// The scene being played, the places entered so far, the special modes the scene is in, and
    /// the lockers (plots, locked trees) that hold the scene until they are removed.
    /// </summary>
    public static partial class SceneManager
    {
        private static readonly HashSet<object> s_lockers = new HashSet<object>();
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

        /// <summary>
        /// Whether there is a scene for the entities to live in.
        /// </summary>
        public static bool ready => s_current != null && !s_current.isDisposed;

        /// <summary>
        /// Set once the current scene has started everything it starts; cleared by a new scene.
        /// </summary>
        public static bool allStarterFinished { get; set; }

        public static SceneSpecialMode specialMode { get; set; }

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

        public static bool HasEnterScene(int sceneId)
        {
            return s_entered.Contains(sceneId);
        }

        /// <summary>
        /// A locker counts once however often it is added.
        /// </summary>
        public static void AddLocker(object locker)
        {
            s_lockers.Add(locker);
        }

        public static void RemoveLocker(object locker)
        {
            s_lockers.Remove(locker);
        }

        public static int GetLockerCount()
        {
            return s_lockers.Count;
        }
    }
}
