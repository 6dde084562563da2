/*
 * Behavior-tree action that picks an attack target for an entity and points its next queued attack
 * at it. OnStart calls find_target once and stores COMPLETE or FAILURE in the per-run RpxZero
 * context, and OnUpdate only reports that status back. find_target keeps the target already stored
 * under targetType while it stays inside the search radius. Otherwise it queries the scene AOI
 * with aoi_filter, takes the nearest match on the ground plane and caches it in the entity's
 * targets. adjust_vo_position then writes the target and a position into the next AttackVO
 * according to its locate mode.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using game.ai.machine.vo;
using game.ai.entity;
using game.physic;
using game.mono.range;
using game.manager;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.stateMachine.machine;
using pure.database;
using pure.behavior;
using game.ai.machine.condition;
using game.ai.runner;
using game.lua;
using game.mono.data;
using pure.utils.animation;
using UnityEngine.EventSystems;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public class ClientAct_AutoTarget : CpxAction 
    {
        /// <summary>
        /// AOI predicate that rejects self, disposed or dead entities, entities outside the node's
        /// type, NPC-type and relation masks, and system NPCs. An entity that passes these checks
        /// must also pass the round sight test, with hit and visibility checks.
        /// </summary>
        private struct aoi_filter : IAOIPredicator<IModelEntity>
        {
            internal IModelEntity me;
            internal ClientAct_AutoTarget cpx;
            internal SightData sight;
            internal SightAgent agent;
            bool IAOIPredicator<IModelEntity>.Check(IModelEntity m)
            {
                if (m == me) return false;
                if (m.isDisposed) return false;
                ActionMode mode = m.mode;
                if (mode == ActionMode.Dead || mode == ActionMode.Dead || mode == ActionMode.Dead) return false;
                if ((m.entityType & cpx.type) == 0) return false;
                // The NPC mask applies only to entities that carry the Npc type bit; other entity
                // types skip this check.
                if ((m.entityType & EntityType.Npc) != 0 && (m.npcType & cpx.npcType) == 0) return false;
                if ((m.npcType & NpcType.SystemNpc) != 0) return false;
                if ((me.GetRelationTo(m) & cpx.relation) == 0) return false;
                // agent.pos is set to the search center, so sight is measured from that center
                // rather than from the entity itself.
                return sight.InSight(ref agent, m, SightWork.Hit | SightWork.CanSee);
            }
        }
	/// <summary>
	/// Slot in the entity's targets that is read for an existing target and written with the newly
	/// found one.
	/// </summary>
	public TargetType targetType;

	/// <summary>
	/// Bit masks that a candidate must overlap for the filter to accept it.
	/// </summary>
	public EntityType type;

	public Relation relation;

	public NpcType npcType;


	/// <summary>
	/// Does nothing when vo is null. Otherwise it sets the target and AssignPosition. FaceTo aims
	/// at a point straight ahead, and AutoLock switches to Target mode at the target's current
	/// position. Any other mode keeps the position the attack already had.
	/// </summary>
	private static void adjust_vo_position(AttackVO vo, IModelEntity self, IModelEntity target)
	{
		if (vo == null)
		{
			return;
		}
		vo.type = FireLocation.AssignPosition;
		vo.target = target;
		vo.MarkReady();
		switch (vo.locateMode)
		{
		case SkillLocateMode.FaceTo:
			// The distance ahead is at least 1 unit: a maxRange of 0.4 places the point 1 unit
			// ahead, and a maxRange of 6 places it 6 units ahead.
			vo.position = self.position + VectorMath.Rotate(Vector3.forward, self.orientation) * Math.Max(vo.maxRange, 1f);
			break;
		case SkillLocateMode.AutoLock:
			vo.position = target.position;
			vo.target = target;
			vo.type = FireLocation.Target;
			break;
		}
	}

	/// <summary>
	/// Returns the cached target, or the nearest filtered entity, or null when there is no AOI or
	/// no candidate.
	/// </summary>
	private IModelEntity find_target(IModelEntity self)
	{
		IAoi iAoi = SceneCenter.aoi;
		if (iAoi == null)
		{
			return null;
		}
		Vector3 center;
		// The search is centred on the auto-fight center when one is available, and on the
		// entity's own position otherwise.
		if (!BrigeAutoFight.GetAutoCener(self, out center))
		{
			center = self.position;
		}
		// The radius is the auto-fight range plus the next attack's reach, e.g. 10 + 3 = 13.
		float searchRadius = BrigeAutoFight.GetRange();
		AttackVO next = self.attackCollection.next;
		if (next != null)
		{
			searchRadius += next.maxRange;
		}
		IModelEntity modelEntity = self.targets.Get(targetType);
		// The distance to a cached target is measured from the entity, not from the search center.
		// A target at or beyond the radius is also cleared from its slot, so a fresh search runs.
		if (modelEntity != null && modelEntity.DistanceTo(self) >= searchRadius)
		{
			modelEntity = null;
			self.targets.Set(targetType, null);
		}
		if (modelEntity != null)
		{
			return modelEntity;
		}
		using (RecycleListVO<IModelEntity> recycleListVO = default(RecycleListVO<IModelEntity>))
		{
			List<IModelEntity> list = recycleListVO.list;
			Rect area = default(Rect);
			// The query square has a half-side of 1.5 times the radius, so a radius of 13 gives a
			// 39 by 39 area around the center. The filter's round sight test then trims the
			// results back to the radius.
			area.position = VectorMath.ToVec2(center) - (Vector2.one * (searchRadius * 1.5f));
			area.size = Vector2.one * (searchRadius * 1.5f) * 2f;
			aoi_filter func = default(aoi_filter);
			func.agent.pos = center;
			func.me = self;
			func.cpx = this;
			func.sight = new SightData(SightShape.Round, searchRadius);
			iAoi.GetObjectInArea<IModelEntity, aoi_filter>(ref area, list, func);
			IModelEntity nearest = null;
			float nearestSqrDistance = float.PositiveInfinity;
			foreach (IModelEntity item in list)
			{
				// The nearest candidate is judged from the entity's own position, in 2D, using
				// squared length so no root is needed; on a tie the earlier candidate stays.
				float sqrMagnitude = VectorMath.ToVec2(item.position - self.position).sqrMagnitude;
				if (sqrMagnitude < nearestSqrDistance)
				{
					nearest = item;
					nearestSqrDistance = sqrMagnitude;
				}
			}
			if (nearest == null)
			{
				return null;
			}
			// The winner is cached so that later calls reuse it while it stays in range.
			self.targets.Set(targetType, nearest);
			return nearest;
		}
	}

	protected override void OnStart(CpxInput input, CpxOutput output)
	{
		RpxZero context = GetContext<RpxZero>(input);
		IModelEntity entity = input.GetEntity<IModelEntity>();
		IModelEntity modelEntity = find_target(entity);
		if (modelEntity != null)
		{
			adjust_vo_position(entity.attackCollection.next, entity, modelEntity);
			// A found target completes the node only after the next attack has been aimed at it.
			context.status = CompStatus.COMPLETE;
		}
		else
		{
			context.status = CompStatus.FAILURE;
		}
	}

	protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
	{
		return GetContext<RpxZero>(input).status.Get();
	}
    }
}
