/*
 * Calls a function from a required Lua module, passing the prefab name and a callback, then stays
 * Running until Lua invokes that callback.
 */
using game.ai.entity;
using pure;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using UnityEngine;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:waitButtonClick", ScriptUsage.Gui)]
  public sealed class SceneAct_WaitButton : SceneActBase
  {
    public string luaFile;

    public string func;

    public string prefab;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      var tt = LuaManager.Require<XLua.LuaTable>(luaFile);
      var fl = tt.Get<XLua.LuaFunction>(func);
      // The callback is a method of the context, so the signal reaches the run that registered it.
      fl.Action(prefab, ctx.CallBack);
      ctx.status = CompStatus.RUNING;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      return ctx.status == CompStatus.FAILURE ? BehaviorStatus.Success : BehaviorStatus.Running;
    }

    private class Context : BTContext
    {
      /// <summary>
      /// Sets the finished flag, which OnUpdate turns into Success.
      /// </summary>
      internal void CallBack()
      {
        status = CompStatus.FAILURE;
      }
    }
  }
}
