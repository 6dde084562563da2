/*
 * Reconfigures the range that the host's nearby data uses, setting its mode, radius and event
 * area, then completes.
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
	[TreeAttribute("scene:setNearByArea")]
	public sealed class SceneNpc_SetNearByArea : SceneActBase {
		public RangeMode mode;
		public float radius;
		public int area;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var nearByData = input.host.nearbyData;
			// A host without nearby data is skipped, but the node still completes.
			if (nearByData != null) {
				nearByData.range.mode = mode;
				nearByData.range.radius = radius;
				// An area id of -1 clears the area; any other id is resolved from an instance id.
				nearByData.range.area = area == -1 ? null : GameObjectUtils.InstanceIdToObject<EventArea_Dll>(area);
			}

			// Completion is set here, so OnUpdate returns Success without checking.
			GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			return BehaviorStatus.Success;
		}
	}

}
