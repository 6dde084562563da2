/*
 * Shows a prefab at a world position for a limited time by attaching a helper to the followed
 * model entity; Execute does nothing if that target isn't an IModelEntity. The helper's Enter
 * creates the load coroutine, and each Tick advances it one step. Only after loading ends does
 * Tick check duetime and detach. Exit returns any spawned object to the pool.
 */
using System;
using pure;
using System.Collections.Generic;
using System.Collections;
using game.physic;

using pure.stateMachine;
using UnityEngine;
using pure.ticker;
using  game.ai.entity;
using game.lua;
using game.manager;
using pure.lua;
using game.ai;
using XLua;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.assetdb;
namespace dorlabex.ai{
[XLua.LuaCallCSharp][pure.lua.LuaNameSpace][XLua.GCOptimize]public struct Action_DisplayPrefab {
	public pure.utils.mathTools.HashCode prefab;
	public Vector3 position;
	public long duetime;
	public void Execute(){
		var host=SceneCenter.followTarget as IModelEntity;if(host == null)return;
		// vo is a struct, so the helper keeps its own copy of the action's values.
		var aux=new aux_display_prefab{vo=this};
		host.Attach(aux);
	}
	private class aux_display_prefab :IAuxInternalTick {
		internal Action_DisplayPrefab vo;
		GameObject _go;
		IModelEntity _entity;
		IEnumerator _process;
		public void SetEntity(IEntity entity){_entity=(IModelEntity)entity;}
		IEnumerator load(){
			var loader=new PrefabLoader();
			var w=loader.Load(vo.prefab,AssetLife.SceneLife);
			while(w.MoveNext()){ yield return null;}
			// A failed load spawns nothing, and Tick then only waits for duetime.
			if(!loader.prefab)yield break;
			_go = GameObjectPool.Get(loader.prefab);
			_go.transform.SetParent(SceneCenter.root.transform);
			_go.transform.position=vo.position;
			GameObjectUtils.SetActive(_go,true);
		}
		void IAuxiliary.Enter() {
			_process = load();
		}
		void IAuxiliary.Exit() {
			if (_go) {
				GameObjectPool.Back(_go);
				_go=null;
			}
		}
		void ITicker.Tick(double now){
			if(_process != null &&!_process.MoveNext()) {
				_process = null;
			}
			
			if(_process != null) {
				return;
			}
			
			if(now >= vo.duetime)
				_entity.Detach(this);
		}
	}
}
}
