/*
 * Sets the global SceneIO.locked flag and pairs it with a scene-manager control blocker kept on a
 * static stack. Locking pushes and registers a new PlotLocker; unlocking pops the most recent one
 * and removes it, so nested lock and unlock actions unwind in LIFO order. The action completes
 * inside OnStart.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.scene;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:actLockIO", ScriptUsage.OfPause)]
    public sealed class SceneAct_LockIO : SceneActBase
    {
        #region lock control Mono

        private class PlotLocker : IControlBlocker
        {
            SceneSpecialMode IControlBlocker.sceneMode
            {
                get { return SceneSpecialMode.IOLock; }
            }
        }

        #endregion

        /// <summary>
        /// Static, so every instance and tree shares one stack of active lockers.
        /// </summary>
        static readonly Stack<PlotLocker> stack = new Stack<PlotLocker>();

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            // The flag follows the parameter directly, so one unlock clears it even if other
            // lockers remain on the stack.
            SceneIO.locked = locked;
            if (locked)
            {
                var plotLocker = new PlotLocker();
                stack.Push(plotLocker);
                SceneManager.AddLocker(plotLocker);
            }
            else if (stack.Count > 0)
            {
                SceneManager.RemoveLocker(stack.Pop());
            }

            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }

        #region 参数

        public bool locked;

        #endregion
    }
}
