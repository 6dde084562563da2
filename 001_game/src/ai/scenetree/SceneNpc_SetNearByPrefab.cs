/*
 * Sets the prefab name on the host's nearby data and completes on the same tick.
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
	[TreeAttribute("scene:setNearByPrefab")]
	public sealed class SceneNpc_SetNearByPrefab : SceneActBase {
		public string prefab;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var nearByData = input.host.nearbyData;
			// Hosts without nearby data complete without any change.
			if (nearByData != null) {
				nearByData.prefab = prefab;
				
			}

			GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			// Completion is set in OnStart, so this returns Success without checking.
			return BehaviorStatus.Success;
		}
	}

}
