/*
 * On each update, looks for the nearest entity in the area of interest that is within sight and
 * either matches the configured entity type, NPC type and relation, or is a drop the host may
 * take. The entity found is stored in the configured target slot. Sight comes from the scene's
 * auto setting when that is requested and present, otherwise from the NPC data, otherwise from a
 * round default of radius 8. The node stays running.
 */
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.mono.mono;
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
	[CpxAction("ai:searchTarget")]
	public class AIAct_SearchTarget : CpxAction
	{
		public TargetType targetType;
		public EntityType type;
		public Relation relation;
		public NpcType npcType;
		public bool usePlaceSetting;

		private SightData get_sight(IModelEntity en)
		{
			if (usePlaceSetting)
			{
				var b = SceneCenter.autoSetting;
				// Falls through to the entity's own sight when no auto setting is available.
				if (b)
				{
					return b.sight;
				}
			}

			if (en.data is Aux_Npc nc)
			{
				return nc.sight;
			}

			return new SightData(SightShape.Round, 8, 60, 1, default);
		}

		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var md = input.GetEntity<IModelEntity>();
			var ctx = GetContext<Context>(input);
			ctx.sight = get_sight(md);
			// For example, a sight radius of 8 gives a half-width of 12, a 24 by 24 query square.
			ctx.range = ctx.sight.radius * 1.5f;
			ctx.status = CompStatus.RUNING;
		}

		private struct aoi_filter : IAOIPredicator<IModelEntity>
		{
			private IModelEntity _me;
			private AIAct_SearchTarget _cpx;
			private SightData _sight;

			internal aoi_filter(IModelEntity model, AIAct_SearchTarget cpx, SightData sight)
			{
				_me = model;
				_cpx = cpx;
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

				// The candidate's entity type flags must overlap the configured ones.
				if ((m.entityType & _cpx.type) == 0) return false;
				// The NPC type filter applies only to entities carrying the Npc flag; all others
				// pass it.
				if ((m.entityType & EntityType.Npc) != 0)
				{
					if ((m.npcType & _cpx.npcType) == 0)
					{
						return false;
					}
				}

				// Drops skip the relation test and instead need a host and a passing drop check.
				if (m.data is Aux_Drop dr)
				{
					var host = _me;
					if (!host.isHost) host = _me.targets.Get(TargetType.Follow);
					if (host == null || !host.isHost) return false;
					if (!dr.Check(host, DropCheckMode.Default)) return false;
				}
				else
				{
					// The relation flags to the candidate must overlap the configured relation.
					if ((_me.GetRelationTo(m) & _cpx.relation) == 0) return false;
				}

				if (!_sight.InSight(_me, m, SightWork.CanSee)) { return false; }

				return true;
			}
		}

		private void move_next(Context ctx, IModelEntity model)
		{
			if (ctx.status != CompStatus.RUNING) return;
			var aoi = SceneCenter.aoi;
			if (aoi == null) return;
			using var _ = new RecycleListVO<IModelEntity>();
			var li = _.list;
			var rect = default(Rect);
			// Builds a square centred on the entity's 2D position; sight filtering then narrows
			// it.
			var size = Vector2.one * ctx.range;
			rect.position = model.position.ToVec2() - size;
			rect.size = size * 2;
			aoi.GetObjectInArea(in rect, li, new aoi_filter(model, this, ctx.sight));
			IModelEntity find = null;
			var md = float.PositiveInfinity;
			// Squared distances pick the closest match; ties keep the first in list order.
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

			// If no candidate passes, the slot keeps its previous target.
			if (find != null)
			{
				model.targets.Set(targetType, find);
			}
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var md = input.GetEntity<IModelEntity>();
			var ctx = GetContext<Context>(input);
			move_next(ctx, md);
			return ctx.status.Get();
		}

		private class Context : RpxContext
		{
			internal float range;
			internal SightData sight;
		}
	}
}
