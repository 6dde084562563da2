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
using game.debug.simulation;
using pure.database;
using game.ai.pathFinding;
using game.debug;
using pure.database.transform;
using game.mono.mono.cubePath;
using game.mono.range;
using fang.collections;
using game.level;
using game.tool;
using game.mediator;
using pure.account.user;
using pure.resources;
using UnityEngine.SceneManagement;
using game.mono.tool;
using pure.utils.memory;
using pure.utils.debug;
using pure.utils.animation;
using pure.utils.structure;
using game.mono.mono.area;
using game.mono.area;
using game.music;
using pure.utils.path;
using game.ai.auxliliary;

using game.billBoard;
using game.mono.data;

namespace game.ai.scenetree {
	/// <summary>
	/// Makes the host's current position its new birth point, used later by backBirthPlace and the
	/// range patrol.
	/// </summary>
	[TreeAttribute("scene:setBirthPlace")]
	public sealed class SceneNpc_SetBirthPlace : SceneActBase {

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			// Hosts without Aux_Npc data are left unchanged, and the node still succeeds.
			if (input.host.data is Aux_Npc data) {
				data.SetBirthPoint(input.host.position);
			}

			c.status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			return c.status != CompStatus.COMPLETE ? BehaviorStatus.Running : BehaviorStatus.Success;
		}
	}

}
