/*
 * Condition that fires when the entity has a new jump path. Its state lives in a jump_vo record
 * kept in the machine's blackboard under this condition's uuid, so it persists between checks.
 */
using UnityEngine;
using pure.database;
using pure.physic;
using pure.stateMachine.machine;
using pure.utils.debug;
using game.ai.entity;
using game.mono.mono;
using game.physic;

namespace game.ai.machine.condition.core
{
    [CpxCondition("hasjumppoint")]
    public class AICon_HasJumpPoint : CpxCondition
    {
        /// <summary>
        /// Blackboard record holding the last jump area, the last path and a flag raised when the
        /// path changes.
        /// </summary>
        private class jump_vo
        {
            public bool triggerChange;
            public NavCppJumPath pathfinder;
            public JumpArea_Dll area;
        }

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            if (!(ctx.entity is IModelEntity model)) return false;
            var _iar = check_jump_point(model, ctx.control.blackboard);
            // triggerChange is cleared once it has been read, so the check is true once per
            // change while a pathfinder exists.
            var result = _iar != null && _iar.triggerChange && _iar.pathfinder != null;
            if (result) _iar.triggerChange = false;
            return result;
        }

        /// <summary>
        /// Lookup order: reuse the record while still in the same stored area; otherwise ask the
        /// current area for a path; failing that, ask the nav scene. The change flag is raised only
        /// when the path found differs.
        /// </summary>
        private jump_vo check_jump_point(IModelEntity model, Blackboard bb)
        {
            var scene = model.navScene;
            // Without a nav scene there is no record, and the condition returns false.
            if (scene == null) return null;
            var _kv = bb.Get<jump_vo>(uuid);
            if (_kv == null)
            {
                _kv = new jump_vo();
                bb.Set(uuid, _kv);
            }
            var vec = model.position;
            var area = JumpArea_Dll.FindArea(vec);
            // Only a stored area that itself tests true is reused without a new search.
            if (area == _kv.area && _kv.area)
            {
                return _kv;
            }
            if (area != null)
            {
                var next = area.FindPath(vec);
                // A path equal to the stored one does not raise the flag, so staying on the same
                // route fires nothing new.
                if (next != null && !next.IsSame(_kv.pathfinder))
                {
                    _kv.pathfinder = next;
                    _kv.triggerChange = true;
                }
                _kv.area = area;
                return _kv;
            }
            // Leaving every area clears the stored area, so coming back into one is treated as new
            // and searched again.
            _kv.area = null;
            if (scene.TryFindJumpPath(model.position, ref _kv.pathfinder))
                _kv.triggerChange = true;
            return _kv;
        }
    }
}
