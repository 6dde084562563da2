/*
 * Reports to Lua the nearest nearby scene object the entity can interact with. Each update queries
 * the entity's AOI over a square of side 2 × range, filters the hits, sorts them by distance and
 * takes the first. Lua is called only when this pick differs from the previous one, with -1 and 0
 * sent when nothing is near. The step stays running but returns Failure on every update.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using game.physic;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.machine {
	[CpxAction("ai:hostDetectSurround")]
	public sealed class HostAct_DetectSurround : CpxAction {
		sealed class Context : RpxContext {
			/// <summary>
			/// The last object reported to Lua, compared by reference. It starts null, so the first
			/// tick with no pick sends nothing.
			/// </summary>
			internal object prevpick;
		}

		public float range;

		class obj_comparer : ArrayObjectComparer<ISceneObject> {
			internal Vector3 pos;

			/// <summary>
			/// Orders by squared 2D distance from pos, converted through ToVec2.
			/// </summary>
			protected override int CompareUnit (ISceneObject a, ISceneObject b) {
				var sa = (a.position - pos).ToVec2().sqrMagnitude;
				var sb = (b.position - pos).ToVec2().sqrMagnitude;
				if (sa < sb)
					return -1;
				return 1;
			}
		}

		/// <summary>
		/// A single static comparer is shared, so pos is set right before each sort.
		/// </summary>
		static readonly obj_comparer s_compare = new obj_comparer();

		ISceneObject find_surround (IModelEntity model) {
			var aoi = model.aoi;
			if (aoi == null) return null;
			switch (model.mode) {
				case ActionMode.Dead: case ActionMode.FakeDead:
				case ActionMode.ExecuteSelected:
					return null;
			}
			using (var vo = new RecycleListVO<ISceneObject>()) {
				var ret = vo.list;
				var area = new Rect();
				var size = Vector2.one * range;
				area.position = model.position.ToVec2() - size;
				area.size = size * 2;
				var pos = model.position;
				aoi.GetObjectInArea(in area, ret, new aoi_filter (model));
				if (ret.Count > 1) {
					s_compare.pos = pos;
					ret.Sort(s_compare);
				}

				ISceneObject per = null;
				if (ret.Count > 0)
					per = ret[0];

				return per;
			}
		}

		readonly struct aoi_filter : IAOIPredicator<ISceneObject> {
			readonly IModelEntity _me;

			internal aoi_filter (IModelEntity model) {
				_me = model;
			}

			bool IAOIPredicator<ISceneObject>.Check (ISceneObject o) {
				// Non-entity objects skip the active, interactive and nav-layer checks and face
				// only the nearby-data checks.
				var model = o as IModelEntity;
				if (model != null) {
					if (!model.active) return false;
					if (!model.interactive) return false;
					if (model.navLayer != _me.navLayer) return false;
				}

				var data = o.nearbyData;
				if (data == null || !data.isActive || !data.visible) return false;
				// The object's own nearby range decides the match; the step's range only bounds
				// the AOI query.
				return data.range.InRange(_me.position, o.position);
			}
		}

		protected override void OnStart (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			ctx.status = CompStatus.RUNING;
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			var model = input.GetEntity<IModelEntity>();
			var pick = find_surround(model);
			if (!ReferenceEquals(pick, ctx.prevpick)) {
				ctx.prevpick = pick;
				if (pick != null) {
					BridgeCallLua.SurroundNpc(pick.id, (int)pick.entityType);
				} else {
					BridgeCallLua.SurroundNpc(-1, 0);
				}
			}

			return BehaviorStatus.Failure;
		}
	}
}
