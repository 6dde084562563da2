/*
 * Lua-callable action that, when action is 1, attaches a timed display to a model entity; any
 * other action value removes every such display from it. The display loads a prefab in the
 * background and places it under the scene root at the entity's position and yaw. If a label
 * prefab is set, it also attaches a revive label built from that prefab and duetime. Tick steps
 * the loading coroutine once per call, and after loading ends it detaches the display when the
 * tick time reaches duetime. Exit removes the label and returns the spawned object to the pool.
 */
using System;
using System.Collections;
using game.ai.entity;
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
    public struct Action_NpcTombStone
    {
        /// <summary>
        /// Entity id looked up through EntityManager when Execute runs; if no model entity has this
        /// id, Execute does nothing at all.
        /// </summary>
        public long id;
        public pure.utils.mathTools.HashCode prefab;
        public int action;
        /// <summary>
        /// Compared with the time passed to Tick to end the display, and also handed to the revive
        /// label.
        /// </summary>
        public long duetime;
        /// <summary>
        /// Optional second prefab; null or empty skips the label entirely.
        /// </summary>
        public string label;

        public void Execute()
        {
            var target = game.manager.EntityManager.Find<IModelEntity>(id);
            if (target == null)
                return;

            if (action == 1)
            {
                var aux = new aux_display_prefab { vo = this };
                target.Attach(aux);
            }
            else
            {
                target.DetachAll<aux_display_prefab>();
            }
        }

        class aux_display_prefab : IAuxInternalTick
        {
            /// <summary>
            /// Copy of the action struct, set by Execute before the display is attached.
            /// </summary>
            internal Action_NpcTombStone vo;
            IModelEntity _entity;
            Vector3 _position;
            float _orient;

            GameObject _go;
            IEnumerator _process;
            game.ai.entity.LabelBase _label;

            public void SetEntity(IEntity entity) { _entity = (IModelEntity)entity; }

            IEnumerator load()
            {
                var loader = new PrefabLoader();
                var process = loader.Load(vo.prefab, AssetLife.Application);
                while (process.MoveNext()) yield return null;
                // A failed prefab load shows nothing, but Tick still detaches the display at
                // duetime.
                if (!loader.prefab) yield break;

                _go = GameObjectPool.Get(loader.prefab, LifeMode.SceneLife);
                _go.transform.SetParent(game.manager.SceneCenter.root.transform);
                _go.transform.position = _position;
                _go.transform.rotation = Quaternion.Euler(0, _orient, 0);
                GameObjectUtils.SetActive(_go, true);
                
                if (!string.IsNullOrEmpty(vo.label))
                {
                    // The same loader is reused, so loader.prefab now refers to the label prefab.
                    process = loader.Load(vo.label, AssetLife.Application);
                    while (process.MoveNext()) yield return null;
                    if (!loader.prefab) yield break;

                    _label = new dorlabex.entity.label.BossReviveLabel(loader.prefab, vo.duetime);
                    _entity.Attach(_label);
                }
            }

            void IAuxiliary.Enter()
            {
                // Captured at Enter so the prefab appears where the entity stood when the display
                // was attached, even if the entity moves while loading.
                _position = _entity.position;
                _orient = _entity.orientation;
                _process = load();
            }

            void IAuxiliary.Exit()
            {
                if(_label != null)
                    _entity.Detach(_label);

                if (_go)
                {
                    GameObjectPool.Back(_go);
                    _go = null;
                }
            }

            void ITicker.Tick(double now)
            {
                // The expiry check below is skipped until the load coroutine has run to its end.
                if (_process != null && !_process.MoveNext())
                    _process = null;

                if (_process != null)
                    return;

                if (now >= vo.duetime)
                {
                    _entity.Detach(this);
                }
            }
        }
    }
}
