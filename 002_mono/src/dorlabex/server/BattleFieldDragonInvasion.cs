/*
 * Shows a dragon invasion effect on the followed player when Lua calls Start, and removes it when
 * Lua calls End. StartField records the start time, stores dragonType and attaches a new
 * DragonInvasionEffect to the follow target, replacing any earlier one. EndField and OnDestroy
 * detach the effect again.
 */
using System;
using game.scene;
using game.lua;
using pure.assetdb;
using pure.lua;
using pure.refactor;
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using XLua;
using SceneCenter = game.manager.SceneCenter;

namespace dorlabex.server
{
    [LuaCallCSharp, LuaNameSpace]
    public class BattleFieldDragonInvasion : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only if it still points here. Start and End do
        /// nothing while it is null.
        /// </summary>
        public static BattleFieldDragonInvasion s_instance;
        [AssetPtr(typeof(GameObject), "Prefab")]
        public AssetPtr[] dragonPrefabs;

        public Vector3 dragonOffset;

        [AssetPtr(typeof(GameObject), "effectPrefab")]
        public AssetPtr effectPrefab;
        public Vector3 effectOffset;

        public float duration;

        /// <summary>
        /// Not serialized, so it is 0 on every load until StartField sets it.
        /// </summary>
        [NonSerialized]
        public int dragonType = 0;

        double _startTime;
        dorlabex.UI.DragonInvasionEffect _unit;

        [LuaNameSpace]
        public static void Start(int type)
        {
            if (!s_instance)
            {
                return;
            }

            s_instance.StartField(type);
        }
    
        [LuaNameSpace]
        public static void End()
        {
            if (!s_instance)
            {
                return;
            }
        
            s_instance.EndField();
        }

        /// <summary>
        /// The start time is stored even when there is no follow target; in that case dragonType
        /// and the effect stay unchanged. dragonType is set before the new effect is created and
        /// attached.
        /// </summary>
        public void StartField(int type)
        {
            double now = BridgeCallLua.GetSystemTime();
            _startTime = now;
        
            var player = SceneCenter.followTarget as game.ai.entity.IModelEntity;
            if (player == null)
            {
                return;
            }

            if (_unit != null)
            {
                player.Detach(_unit);
                _unit = null;
            }

            dragonType = type;
            _unit = new dorlabex.UI.DragonInvasionEffect();
            player.Attach(_unit);
        }

        public void EndField()
        {
            var player = SceneCenter.followTarget as game.ai.entity.IModelEntity;
            if (player == null)
            {
                return;
            }
        
            if (_unit != null)
            {
                player.Detach(_unit);
                _unit = null;
            }
        }

        protected void Awake()
        {
            s_instance = this;
        }

        protected void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }

            // Detaches the effect from whichever entity is the follow target at destroy time. If
            // there is none, the effect is left attached.
            if (_unit != null)
            {
                var player = SceneCenter.followTarget as game.ai.entity.IModelEntity;
                if (player != null)
                {
                    player.Detach(_unit);
                }
            }
        }
    }
}
