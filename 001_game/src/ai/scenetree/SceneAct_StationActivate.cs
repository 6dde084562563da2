/*
 * Resolves a station id and passes it to BridgeCallLua.ActivateStation when the act starts, then
 * finishes with Success on the next update.
 */
using System;
using pure.behavior;
using game.lua;
using game.mono.data.npc;
using pure.database.tree;
using game.ai.entity;
using pure.utils.memory;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:activateStation")]
  public sealed class SceneAct_StationActivate : SceneActBase
  {
    /// <summary>
    /// 激活领取的目标柱子的实例
    /// </summary>
    public int station;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      BridgeCallLua.ActivateStation(get_station_id(input.host));
      ctx.status = CompStatus.FAILURE;
    }

    private int get_station_id(IModelEntity host)
    {
      // A station of -1 skips the instance-id lookup. An id that resolves to nothing falls back to
      // the NpcFuncStation_Dll stored as extra data on the host's Aux_Npc.
      var req = station == -1 ? null : GameObjectUtils.InstanceIdToObject<NpcFuncStation_Dll>(station);
      if (!req)
      {
        var npc = host.data as Aux_Npc;
        if (npc != null) req = npc.GetExtraData<NpcFuncStation_Dll>();
      }

      // If neither source yields a station, OnStart throws and nothing is activated.
      if (!req || req == null)
        throw new Exception("no post found at " + station);

      return req.stationId;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      return GetContext<DefaultContext>(input).status != CompStatus.FAILURE
        ? BehaviorStatus.Running
        : BehaviorStatus.Success;
    }
  }
}
