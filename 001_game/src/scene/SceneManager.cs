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

        public static SceneSpecialMode specialMode { get; set; }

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
