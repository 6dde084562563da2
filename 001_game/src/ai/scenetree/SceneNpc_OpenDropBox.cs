/*
 * Opens the host's drop box through Lua once the host has a runtime controller. Before saving, it
 * checks the loot table for the NPC's loot id.
 */
using UnityEngine;
using pure.utils.mathTools;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.assetdb;
using game.ai.entity;
using pure.physic;
using UnityEngine.AI;
using game.ai.runner;
using pure.database;
using game.debug;
using game.mono.range;
using game.mediator;
using UnityEngine.SceneManagement;
using pure.utils.memory;
using pure.utils.debug;
using pure.utils.animation;
using game.mono.area;
using game.ai.auxliliary;

using game.lua;
using game.mono.data;

namespace game.ai.scenetree {
	[TreeAttribute("scene:openDropBox")]
	public sealed class SceneNpc_OpenDropBox : SceneActBase, IPreSaveCallback {
		
		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			c.status = CompStatus.RUNING;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			// Until runtimeController exists, the node stays running and checks again on each
			// tick. After that the Lua call is made once, because the status then leaves RUNING.
			if (c.status == CompStatus.RUNING && input.host.runtimeController != null) {
				BridgeCallLua.OpenDropBox(input.host);
				c.status = CompStatus.COMPLETE;
			}
			return c.status.Get();
		}

		void IPreSaveCallback.OnPresave(PresaveContext ctx) {
			var npc = ctx.npc;
			var lootId = npc.bag.lootId;
			// A missing Loot row only logs an error naming the scene, the NPC and the loot id; the
			// method then returns normally.
			var dt = DataManager.SelectOne<int>("Loot", lootId);
			if (dt == null) {
				var scene = npc.gameObject.scene;
				Debug.LogError($"{scene.name} {npc} loot:{lootId.ToString()} lost");
			}
		}
	}

}
