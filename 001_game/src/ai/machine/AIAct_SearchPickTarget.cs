/*
 * On each update, scans the area of interest around the entity for pickable drops and stores the
 * nearest one as the Current target. A candidate must pass a filter that needs a host entity (the
 * entity itself or its follow target), the drop's own check against that host, a sight check and a
 * Lua pick check. The node stays running and never completes by itself.
 */
using game.ai.entity;
using game.lua;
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

namespace game.ai.machine
{
	[CpxAction("ai:seachPickTarget")]
	public class AIAct_SearchPickTarget : CpxAction
	{
		private class Context : RpxContext
		{
			internal float range;
			internal SightData sight;
		}
		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var md = input.GetEntity<IModelEntity>();
			var ctx = GetContext<Context>(input);
			if (md.data is Aux_Npc nc)
			{
				// The query half-width is 1.5 times the sight radius; for example, radius 8 gives
				// a 24 by 24 square, which the sight check then trims. Without NPC data, a round
				// sight of 10 and a half-width of 10 are used.
				ctx.range = nc.sight.radius * 1.5f;
				ctx.sight = nc.sight;
			}
			else
			{
				ctx.range = 10;
				ctx.sight = new SightData(SightShape.Round, 10, 60, 1, default);
			}

			ctx.status = CompStatus.RUNING;
		}
		private struct aoi_filter : IAOIPredicator<IModelEntity>
		{
			private IModelEntity _me;
			private SightData _sight;

			internal aoi_filter(IModelEntity model, SightData sight)
			{
				_me = model;
				_sight = sight;
			}

			bool IAOIPredicator<IModelEntity>.Check(IModelEntity m)
			{
				if (m == _me) return false;
				if (m.isDisposed) return false;
				switch (m.mode)
				{
					case ActionMode.Dead:
					case ActionMode.InActivate:
						return false;
				}

				// Only drop entities qualify.
				if (m.data is not Aux_Drop dr) return false;

				var host = _me;
				// A non-host entity borrows its follow target as host.
				if (!host.isHost) host = _me.targets.Get(TargetType.Follow);
				if (host == null || !host.isHost) return false;
				if (!dr.Check(host, DropCheckMode.Default)) return false;
				if (!_sight.InSight(_me, m, SightWork.CanSee)) { return false; }

				// Called last, only for drops that pass all the cheaper checks.
				return BridgeCallLua.CheckBetPick(_me.id, dr.dropId);
			}
		}

		private static void search(Context ctx, IModelEntity model)
		{
			if (ctx.status != CompStatus.RUNING) return;
			var aoi = SceneCenter.aoi;
			// With no area of interest, the update leaves the target untouched.
			if (aoi == null) return;
			// The pooled list is returned when the using scope ends.
			using var _ = new RecycleListVO<IModelEntity>();
			var li = _.list;
			var rect = default(Rect);
			var size = Vector2.one * ctx.range;
			rect.position = model.position.ToVec2() - size;
			rect.size = size * 2;
			aoi.GetObjectInArea(in rect, li, new aoi_filter(model, ctx.sight));
			IModelEntity find = null;
			var md = float.PositiveInfinity;
			// Compares squared 3D distances, so no square root is needed; on ties the first
			// candidate found is kept.
			for (var i = 0; i < li.Count; i++)
			{
				var en = li[i];
				var delta = en.position - model.position;
				var dis = delta.sqrMagnitude;
				if (dis < md)
				{
					find = en;
					md = dis;
				}
			}

			// An empty search leaves the existing Current target in place.
			if (find != null)
			{
				model.targets.Set(TargetType.Current, find);
			}
		}
		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var md = input.GetEntity<IModelEntity>();
			var ctx = GetContext<Context>(input);
			search(ctx, md);
			return ctx.status.Get();
		}
	}
}
