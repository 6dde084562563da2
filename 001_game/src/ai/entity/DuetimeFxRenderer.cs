/*
 * Auxiliary effect renderer that ends at system time at construction plus duration. On each update
 * it moves its transform to the entity's position.
 */
using game.manager;
using game.mono.avatar;
using game.mono.data;
using UnityEngine;
using pure.assetdb;
using pure.stateMachine;
using pure.ticker;
using pure.utils;
using pure.utils.memory;

namespace game.ai.entity
{
	public class DuetimeFxRenderer : AuxRendererBase
	{
		public int uuid;

		public DuetimeFxRenderer(string prefab, float duration) : base(prefab, SystemTime.GetTime() + duration)
		{
		}

		protected override void UpdatePosition(Transform t, double now)
		{
			t.position = this.entity.position;
		}
	}
}
