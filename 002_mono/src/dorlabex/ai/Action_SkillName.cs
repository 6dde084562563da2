/*
 * Lua-callable action that attaches to a model entity a display which loads a prefab into the UI
 * layer named "Base" and removes itself once duration has elapsed. Enter records the start time
 * and creates the loading coroutine. Tick steps that coroutine once per call and, after it ends,
 * compares the elapsed time with duration. Exit returns the spawned object to the pool.
 */
using System.Collections;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mediator;
using pure.assetdb;
using pure.behavior;
using pure.lua;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace dorlabex.ai
{
    [GCOptimize]
    [LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_SkillName
    {
        public pure.utils.mathTools.HashCode prefab;
        /// <summary>
        /// Counted from Enter, so time spent loading the prefab counts toward it.
        /// </summary>
        public float duration;
        public long id;

        [LuaNameSpace]
        public void Execute()
        {
            // An unknown id leaves nothing attached.
            var char_cmp = EntityManager.Find<IModelEntity>(id);
            if (char_cmp == null) return;

            char_cmp.Attach(new aux_skillname(this));
        }

        class aux_skillname : IAuxInternalTick
        {
            IModelEntity _entity;
            IEnumerator _process;
            Action_SkillName _vo;
            GameObject _go;
            double _startTime;

            public aux_skillname(Action_SkillName v)
            {
                _vo = v;
            }

            public void SetEntity(IEntity entity)
            {
                _entity = (IModelEntity)entity;
            }

            void IAuxiliary.Enter()
            {
                // Start time comes from the Lua bridge clock and is later subtracted from the now
                // passed to Tick.
                _startTime = BridgeCallLua.GetSystemTime();
                _process = load();
            }

            void IAuxiliary.Exit()
            {
                if (_go)
                {
                    GameObjectPool.Back(_go);
                    _go = null;
                }
            }

            IEnumerator load()
            {
                var loader = new PrefabLoader();
                var process = loader.Load(_vo.prefab, AssetLife.Application);
                while (process.MoveNext()) yield return null;
                // On a failed load no object is shown, but Tick still detaches the display once
                // duration has passed.
                if (!loader.prefab) yield break;

                _go = GameObjectPool.Get(loader.prefab, LifeMode.SceneLife);
                // Passing false keeps the prefab's local layout under the layer rather than its
                // world placement.
                _go.transform.SetParent(CanvasManager.uiGroup.GetLayerByName("Base").transform, false);
                GameObjectUtils.SetActive(_go, true);
            }

            void ITicker.Tick(double now)
            {
                if (_process != null && !_process.MoveNext())
                    _process = null;

                if (_process != null)
                    return;

                if (now - _startTime >= _vo.duration)
                {
                    _entity.Detach(this);
                }
            }
        }
    }
}
