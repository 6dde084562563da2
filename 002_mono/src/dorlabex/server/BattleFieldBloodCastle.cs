/*
 * Lets Lua switch the gate, bridge and sword objects on and off through one bit mask, and makes
 * every player an ally of the followed entity. Awake registers the component both as the static
 * instance used by SetMode and as the scene relation modifier. OnDestroy removes each registration
 * only if it still points here, so a newer instance keeps its own.
 */
using System;
using game.ai.entity;
using game.manager;
using mono.scene;
using pure.lua;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace dorlabex.server
{
    [LuaCallCSharp, LuaNameSpace]
    public class BattleFieldBloodCastle : MonoBehaviour, ISceneRelationModifier
    {
        [Flags]
        enum mode_t
        {
            kBridge = 1,
            kGate = 1 << 1,
            kSword = 1 << 2,
        };

        static BattleFieldBloodCastle s_instance;

        /// <summary>
        /// BlackList keeps these fields out of XLua's generated bindings, so Lua reaches them only
        /// through SetMode.
        /// </summary>
        [BlackList]
        public NavSwitcher gate;
        
        [BlackList]
        public NavSwitcher bridge;
        
        [BlackList]
        public GameObject sword;

        /// <summary>
        /// Each bit sets one object's active state, and unassigned objects are skipped. For
        /// example, mode 5 (1 | 4) turns the bridge and sword on and the gate off. Nothing happens
        /// before Awake has run.
        /// </summary>
        [LuaNameSpace]
        public static void SetMode(int mode)
        {
            if (!s_instance)
            {
                return;
            }

            mode_t val = (mode_t) mode;

            if (s_instance.gate)
            {
                GameObjectUtils.SetActive(s_instance.gate.gameObject, (val & mode_t.kGate) != 0);
            }

            if (s_instance.bridge)
            {
                GameObjectUtils.SetActive(s_instance.bridge.gameObject, (val & mode_t.kBridge) != 0);
            }

            if (s_instance.sword)
            {
                GameObjectUtils.SetActive(s_instance.sword.gameObject, (val & mode_t.kSword) != 0);
            }
        }
        
        protected void Awake()
        {
            s_instance = this;
            SceneCenter.relationModifier = this;
        }

        protected void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }

            var m = (ISceneRelationModifier) this;

            if (SceneCenter.relationModifier == m)
            {
                SceneCenter.relationModifier = null;
            }
        }
        
        /// <summary>
        /// Answers only for the follow target: Self for itself and Ally for any other player. Every
        /// other case returns false.
        /// </summary>
        bool ISceneRelationModifier.GetRelation(IModelEntity a, IModelEntity b, out Relation relation)
        {
            relation = Relation.None;

            if (a != SceneCenter.followTarget)
            {
                return false;
            }

            if (b == a)
            {
                relation =  Relation.Self;
                return true;
            }

            if (b == null || b.entityType != EntityType.Player)
            {
                return false;
            }

            relation = Relation.Ally;
            return true;
        }
    }
}
