/*
 * Scene-tree action that rebinds the host to a new summoner entity, or to none when `clear` is
 * set. In one OnStart it resets the host's targets so it follows the summoner, reports the pairing
 * to Lua, optionally swaps the controller's machine source, and sets the host's relation. That
 * relation comes from the summoner, or, with no summoner, from the host's own NPC data.
 */
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data.npc;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree ("scene:changeSummoner")]
    public sealed class SceneAct_ChangeSummoner : SceneActBase
    {
        public TargetObject target;
        public bool         clear;
        public string       machine;

        /// <summary>
        /// Returns null both when clearing and when the target does not resolve, so both cases take
        /// the no-summoner branch in OnStart.
        /// </summary>
        private IModelEntity get_host (IModelEntity self)
        {
            if (clear)
                return null;
            IModelEntity hostEn;
            if (!target.TryGet (self, out hostEn))
                return null;
            return hostEn;
        }

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            ctx.status = CompStatus.COMPLETE;
            var host  = input.host;
            var hostEn = get_host (host);
            host.targets.Clear ().Set (TargetType.Follow, hostEn);
            BridgeCallLua.SetSummonHost (host, hostEn);
            CpxController res;
            if (MachineFileUtils.TryGet (machine, out res))
            {
                input.host.runtimeController.ChangeSource (res);
            }
            if (hostEn != null)
            {
                // A summoner that is the host side makes this entity an ally; otherwise the
                // summoner's own relation is copied.
                host.relation = hostEn.isHost ? Relation.Ally : hostEn.relation;
            }
            else
            {
                // Without a summoner the relation falls back to the first NpcData_Dll in the
                // host's children, and stays unchanged if there is none.
                var data = host.GetComponentInChildren<NpcData_Dll>();
                if (data)
                {
                    host.relation = data.relation;
                }
            }
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
