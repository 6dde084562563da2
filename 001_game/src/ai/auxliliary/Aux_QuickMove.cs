/*
 * Scene act runner that registers itself as a control blocker in plot scene mode while its
 * quick-move act runs. On completion it removes the lock and calls the callback once with true.
 * The Lua constructor first converts the Lua function to an Action<bool>.
 */
using game.ai.scenetree;
using game.mono.data;
using game.scene;
using XLua;
using System;
using game.ai.machine;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_QuickMove : SceneActRunnerBase, IControlBlocker
    {
        private Action<bool> _callBack;
        public SceneSpecialMode sceneMode => SceneSpecialMode.Plot;

        public Aux_QuickMove(QuickMoveAction act,LuaFunction callback) : base(act.root)
        {
            if(callback != null)
            {
                _callBack = callback.Cast<Action<bool>>();
            }
            // Each constructor adds the locker, and completion removes it.
            SceneManager.AddLocker(this);
        }
        public Aux_QuickMove(QuickMoveAction act, Action<bool> callback) : base(act.root)
        {
            _callBack = callback;
            SceneManager.AddLocker(this);
        }
        protected override void OnActComplete()
        {
            SceneManager.RemoveLocker(this);
            if (_callBack != null)
            {
                _callBack(true);
                _callBack = null;
            }
        }
    }
}
