/*
 * Calls the show function of a named Lua table with the resolved station id, then finishes with
 * Success on the next update.
 */
using pure.behavior;
using game.lua;
using game.mono.data.npc;
using pure.utils.memory;
using game.ai.entity;
using pure.database.tree;
using pure.lua;
using UnityEngine;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:showStationPanel")]
  public sealed class SceneAct_StationPanel : SceneActBase
  {
    public int station;

    public string panel;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      // An unknown panel name is logged and the act ends without showing anything.
      if (LuaManager.TryGet(panel, out var lt))
        lt.Get<XLua.LuaFunction>("show").Action(get_station_id(input.host));
      else
        Debug.LogError($"Lua table {panel} not found");
      ctx.status = CompStatus.FAILURE;
    }

    private int get_station_id(IModelEntity host)
    {
      // Uses the instance id unless it is -1, then falls back to the NpcFuncStation_Dll stored as
      // extra data on the host's Aux_Npc.
      var req = station == -1 ? null : GameObjectUtils.InstanceIdToObject<NpcFuncStation_Dll>(station);
      if (!req)
      {
        var npc = host.data as Aux_Npc;
        if (npc != null) req = npc.GetExtraData<NpcFuncStation_Dll>();
      }

      // A missing station throws UnityException. Because the lookup only runs once the Lua table
      // is found, an unknown panel never reaches it.
      if (!req || req == null)
        throw new UnityException("no post found at " + station);

      return req.stationId;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      // FAILURE is the finished marker and maps to Success.
      return GetContext<DefaultContext>(input).status != CompStatus.FAILURE
        ? BehaviorStatus.Running
        : BehaviorStatus.Success;
    }
  }
}
