/*
 * Scene-tree action that writes chosen physics settings to the host's physic component in one
 * OnStart. Each flag set in `mode` copies its matching field, and fields whose flag is unset keep
 * their current values.
 */
using System;
using game.ai.entity;
using game.mono.mono;
using System.ComponentModel;
using UnityEngine;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree("scene:collideSetting")]
    public sealed class SceneAct_CollideSetting : SceneActBase
    {
        /// <summary>
        /// Bit flags let several settings be picked at once; e.g. mode 5 (Weight |
        /// OrientInterpolate) writes weight and orientInterpolate but leaves collideLevel alone.
        /// </summary>
        [Flags]
        public enum Mode
        {
            [Description("重量")] Weight             = 1 << 0,
            [Description("碰撞等级")] CollideLevel       = 1 << 1,
            [Description("转向插值率")] OrientInterpolate = 1 << 2,
        }

        public Mode mode;

        public float weight;

        public int collideLevel;

        public float orientInterpolate;

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var host = input.host.physic;
            // Without a physic component nothing is written, yet the action still completes.
            if (host != null)
            {
                if ((mode & Mode.Weight) != 0)
                {
                    host.weight = weight;
                }
                if ((mode & Mode.CollideLevel) != 0)
                {
                    host.collideLevel = collideLevel;
                }
                if ((mode & Mode.OrientInterpolate) != 0)
                {
                    host.orientInterpolate = orientInterpolate;
                }
            }
            var ctx = GetContext<DefaultContext> (input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
