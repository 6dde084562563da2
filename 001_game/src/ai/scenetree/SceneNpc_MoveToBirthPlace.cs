/*
 * Sends an NPC host toward the birth point stored in its Aux_Npc data and completes on the same
 * tick.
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

using game.mono.data;

namespace game.ai.scenetree {
	[TreeAttribute("scene:backBirthPlace")]
	public sealed class SceneNpc_MoveToBirthPlace : SceneActBase {

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			if (input.host.data is Aux_Npc data) {
				// The move is only issued here; the node does not wait for arrival.
				input.host.MoveTo(data.birthPoint);
			}

			// Hosts whose data is not Aux_Npc also complete, without moving.
			c.status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<DefaultContext>(input);
			// Status is COMPLETE once OnStart has run, so this returns Success.
			return c.status != CompStatus.COMPLETE ? BehaviorStatus.Running : BehaviorStatus.Success;
		}
	}

}
