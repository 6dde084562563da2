using game.ai.scenetree;
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// A paused action-tree runner kept by the action collection, with where the entity stood when
    /// it was paused.
    /// </summary>
    public class TreeActCache
    {
        public Vector3 position;
        public SceneActRunner_Normal runner;

        /// <summary>
        /// Ends the kept runner.
        /// </summary>
        public void Exit()
        {
            if (runner == null) return;
            runner.Exit();
            runner = null;
        }
    }
}
