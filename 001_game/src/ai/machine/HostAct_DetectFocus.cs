/*
 * Keeps the entity's HostFocus target on the nearest qualifying entity around it. A search drops a
 * focus that no longer passes the filter and keeps a valid focus until it is 3 time units old,
 * then searches again. One filter struct decides both which search hits count and whether the
 * current focus is still valid. With once set, a single search runs on start and the step
 * completes; otherwise it searches on every update.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.machine {
	[CpxAction("ai:hostDetectFocus")]
	public class HostAct_DetectFocus : CpxAction {
		sealed class Context : RpxContext {
			internal SightData sight;
			internal Aux_Sense sense;

			protected override void Clean() {
				base.Clean();
				sense = null;
			}
		}

		public EntityType entityType;
		public NpcType npcType;
		public Relation relation;
		public bool once;

		/// <summary>
		/// Stores the sense and its sight data in the context only after they are found, so an
		/// entity without Aux_Sense is retried on each call.
		/// </summary>
		static void ensure_sense (Context ctx, IComplexEntity model) {
			if (ctx.sense == null) {
				ctx.sense = model.GetAttach<Aux_Sense>();
				if (ctx.sense != null) {
					ctx.sight = ctx.sense.sight;
				}
			}
		}

		void do_search (double now, Context ctx, IModelEntity model) {
			ensure_sense(ctx, model);
			if (ctx.sense == null) return;
			var slot = model.targets.GetSlot(TargetType.HostFocus);
			var target = slot.entity;
			bool valid = target != null && is_valid(ctx, model, target);
			// Example: a valid focus set at time 10 is kept without searching at time 12, and a
			// new search runs at time 13.
			if (valid && now - slot.time < 3) return;
			if (!valid && target != null) {
				model.targets.Set(TargetType.HostFocus, null);
				target = null;
				Debug.Log("remove dead");
			}
			var newFocus = find_focus(ctx, model);
			// When the pick is unchanged the slot is not rewritten, so the time it was first set
			// is kept.
			if (!ReferenceEquals(target, newFocus)) {
				model.targets.Set(TargetType.HostFocus, newFocus, now);
			}
		}

		IModelEntity find_focus (Context ctx, IModelEntity model) {
			var aoi = SceneCenter.aoi;
			if (aoi == null) return null;
			switch (model.mode) {
				case ActionMode.Dead: case ActionMode.FakeDead:
				case ActionMode.ExecuteSelected:
					return null;
			}
			using (var vo = new RecycleListVO<IModelEntity>()) {
				var ret = vo.list;
				var area = new Rect();
				// The query area is a square of side 2 × sight radius centred on the entity;
				// radius 5 at (10, 20) gives a rect starting at (5, 15) sized 10×10. Hits in its
				// corners still have to pass the filter.
				var size = Vector2.one * ctx.sight.radius;
				area.position = model.position.ToVec2() - size;
				area.size = size * 2;
				var pos = model.position;
				aoi.GetObjectInArea(in area, ret, new aio_filter(ctx, model, this));
				// The smallest squared distance wins, and because the test is strict an earlier
				// hit wins a tie.
				var dis = float.PositiveInfinity;
				IModelEntity ci = null;
				for (int i = 0; i < ret.Count; i++) {
					var e = ret[i];
					var sp = e.position - pos;
					var ss = sp.sqrMagnitude;
					if (ss < dis) {
						dis = ss;
						ci = e;
					}
				}
				return ci;
			}
		}

		struct aio_filter : IAOIPredicator<IModelEntity> {
			readonly IModelEntity _me;
			readonly Aux_Sense _sense;
			readonly HostAct_DetectFocus _cpx;
			readonly SightData _sight;

			internal aio_filter (Context ctx, IModelEntity model, HostAct_DetectFocus cpx) {
				_me = model;
				_cpx = cpx;
				_sight = ctx.sight;
				_sense = ctx.sense;
			}

			/// <summary>
			/// Rejects itself, inactive, unfocusable, dead or plot-mode entities, and any whose
			/// type or relation shares no bit with the configured masks. The NPC subtype mask is
			/// applied only to NPCs.
			/// </summary>
			public bool Check (IModelEntity e) {
				if (e == null || ReferenceEquals(e, _me)) return false;
				if (_sense == null) return false;
				if (!e.active) return false;
				if ((e.entityType & _cpx.entityType) == 0) return false;
				if (!e.focusable) return false;
				if ((e.entityType & EntityType.Npc) != 0 && (e.npcType & _cpx.npcType) == 0) return false;
				switch (e.mode) {
					case ActionMode.Dead: case ActionMode.Plot:
						return false;
				}
				if ((_me.GetRelationTo(e) & _cpx.relation) == 0) return false;
				// Accepts a target inside the sense circle, compared squared, or else one the
				// sight check reports as visible.
				return (_me.position - e.position).sqrMagnitude <= _sense.circle.Sqr() ||
					   _sight.InSight(_me, e, SightWork.CanSee);
			}
		}

		bool is_valid (Context ctx, IModelEntity model, IModelEntity target) {
			if (target == null) return false;
			return new aio_filter(ctx, model, this).Check(target);
		}

		protected override void OnStart (CpxInput input, CpxOutput output) {
			var model = input.GetEntity<IModelEntity>();
			var ctx = GetContext<Context>(input);
			if (once) {
				do_search(input.now, ctx, model);
				ctx.status = CompStatus.COMPLETE;
				return;
			}

			ctx.status = CompStatus.RUNING;
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			var ctx = GetContext<Context>(input);
			if (ctx.status == CompStatus.RUNING) {
				var model = input.GetEntity<IModelEntity>();
				do_search(input.now, ctx, model);
			}

			// In once mode the status is already COMPLETE, so no further search runs.
			return ctx.status.Get();
		}
	}
}
