/*
 * Attaches one FlyExpUnit helper to the followed model entity for each non-null Lua table, all
 * sharing one callback.
 */
using pure;
using game.physic;

using pure.stateMachine;
using UnityEngine;
using pure.ticker;
using dorlabex.UI;
using  game.ai.entity;
using game.lua;
using game.manager;
using pure.lua;
using game.ai;
using XLua;
using pure.utils.memory;
namespace dorlabex.ai{
[XLua.LuaCallCSharp][pure.lua.LuaNameSpace]public static class Action_FlyExp {
	[pure.lua.LuaNameSpace]
	public static void Execute(LuaTable[] units,LuaFunction callback){
		// A null list or a non-model follow target means nothing is attached.
		if(units == null) return;
		var host=SceneCenter.followTarget as IModelEntity;if(host == null) return;
		for(int i=0;i<units.Length;i++){
			var unit = units[i];
			if(unit == null)continue;
			var aux=new FlyExpUnit(unit,callback);
			host.Attach(aux);
		}
	}
}
}
