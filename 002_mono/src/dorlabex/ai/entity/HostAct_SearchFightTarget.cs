/*
 * Behavior-tree action that picks the best target within reach of the entity's next queued
 * auto-lock attack, then aims that attack and the entity at it. With once set, OnStart searches a
 * single time and completes. Otherwise the node stays running and searches on every OnUpdate. Each
 * search queries the scene AOI with aio_filter and scores every candidate by distance plus an
 * angle penalty. The winner is stored in the Current target slot with the current time. When
 * nothing qualifies, the attack is aimed five units straight ahead and the Current slot is
 * cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using game.ai.machine.vo;
using game.ai.entity;
using game.mono.range;
using game.mono.data;
using game.physic;
using game.manager;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.stateMachine.machine;
using pure.behavior;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public class HostAct_SearchFightTarget : CpxAction 
    {
        /// <summary>
        /// AOI predicate that keeps only active, focusable, non-dead entities other than self that
        /// match the node's type, NPC and relation masks. Survivors must also pass a round sight
        /// test of radius max with hit and visibility checks.
        /// </summary>
        private struct aio_filter : IAOIPredicator<IModelEntity>
        {
            private IModelEntity _me;

            private HostAct_SearchFightTarget _cpx;

            private SightData _sight;

            internal aio_filter(IModelEntity model, HostAct_SearchFightTarget cpx, float max)
            {
                _me = model;
                _cpx = cpx;
                _sight = new SightData(SightShape.Round, max);
            }

            public bool Check(IModelEntity e)
            {
                if (e == null || e == _me)
                {
                    return false;
                }
                if (!e.active)
                {
                    return false;
                }
                if (!e.focusable)
                {
                    return false;
                }
                if ((e.entityType & _cpx.entityType) == 0)
                {
                    return false;
                }
                if ((e.entityType & EntityType.Npc) != 0 && (e.npcType & _cpx.npcType) == 0)
                {
                    return false;
                }
                ActionMode mode = e.mode;
                if (mode == ActionMode.Dead || mode == ActionMode.Dead || mode == ActionMode.Dead)
                {
                    return false;
                }
                if ((_me.GetRelationTo(e) & _cpx.relation) == 0)
                {
                    return false;
                }
                // Unlike a center-based search, sight here is measured from the entity itself.
                return _sight.InSight(_me, e, SightWork.Hit | SightWork.CanSee);
            }
        }
	public EntityType entityType;

	public NpcType npcType;

	public Relation relation;

	/// <summary>
	/// When true, the node searches once and completes; when false, it keeps searching on each
	/// update.
	/// </summary>
	public bool once;

	/// <summary>
	/// Does nothing unless the next attack exists and is auto-lock. In both outcomes the attack
	/// keeps the AssignPosition type, and the entity turns to face the chosen point.
	/// </summary>
	private void do_search(double now, IModelEntity self)
	{
		AttackVO next = self.attackCollection.next;
		if (next == null)
		{
			return;
		}
		if (next.locateMode != SkillLocateMode.AutoLock)
		{
			return;
		}
		IModelEntity modelEntity = find_focus(self, next.maxRange);
		Vector3 lookAt;
		if (modelEntity == null)
		{
			next.type = FireLocation.AssignPosition;
			// Fallback point: five units along the facing direction from the entity.
			next.position = VectorMath.Rotate(Vector3.forward, self.orientation) * 5f + self.position;
			self.targets.Set(TargetType.Current, null, now);
			lookAt = next.position;
		}
		else
		{
			next.target = modelEntity;
			next.type = FireLocation.AssignPosition;
			next.position = modelEntity.position;
			self.targets.Set(TargetType.Current, modelEntity, now);
			lookAt = modelEntity.position;
		}
		self.LookAt(lookAt);
	}

	/// <summary>
	/// Returns null when there is no AOI, when the entity itself is dead, or when no candidate
	/// passes the filter.
	/// </summary>
	private IModelEntity find_focus(IModelEntity self, float range)
	{
		IAoi iAoi = SceneCenter.aoi;
		if (iAoi == null)
		{
			return null;
		}
		ActionMode mode = self.mode;
		if (mode == ActionMode.Dead || mode == ActionMode.Dead || mode == ActionMode.Dead || mode == ActionMode.Dead)
		{
			return null;
		}
		using (RecycleListVO<IModelEntity> recycleListVO = default(RecycleListVO<IModelEntity>))
		{
			List<IModelEntity> list = recycleListVO.list;
			Rect area = default(Rect);
			// The query square has side 2 × range and is centred on the entity; a range of 4 gives
			// an 8 by 8 square. The filter's round sight test trims it to the circle.
			area.position = VectorMath.ToVec2(self.position) - (Vector2.one * range);
			area.size = Vector2.one * range * 2f;
			iAoi.GetObjectInArea(ref area, list, new aio_filter(self, this, range));
			float bestScore = float.PositiveInfinity;
			IModelEntity result = null;
			// Facing direction that the angle penalty is measured against.
			Vector3 to = VectorMath.Rotate(Vector3.forward, self.orientation);
			Vector3 position = self.position;
			for (int i = 0; i < list.Count; i++)
			{
				IModelEntity modelEntity = list[i];
				Vector3 from = modelEntity.position - position;
				float angle = Vector3.Angle(to, from.normalized);
				// The score is distance + angle/180 × 1.5, so a target dead ahead adds 0 and one
				// directly behind adds 1.5. For example, a target 4 units ahead scores 4 and one 3
				// units behind scores 4.5, so the target ahead wins. On a tie the earlier
				// candidate stays.
				float score = from.magnitude + (1f - (180f - angle) / 180f) * 1.5f;
				if (score < bestScore)
				{
					bestScore = score;
					result = modelEntity;
				}
			}
			return result;
		}
	}

	protected override void OnStart(CpxInput input, CpxOutput output)
	{
		IModelEntity entity = input.GetEntity<IModelEntity>();
		RpxContext context = GetContext<RpxZero>(input);
		if (once)
		{
			do_search(input.now, entity);
			context.status = CompStatus.COMPLETE;
		}
		else
		{
			context.status = CompStatus.RUNING;
		}
	}

	protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
	{
		BTContext bTContext = GetContext<RpxZero>(input);
		if (bTContext.status == CompStatus.RUNING)
		{
			IModelEntity entity = input.GetEntity<IModelEntity>();
			do_search(input.now, entity);
		}
		// Nothing here changes the status, so in the repeating mode the node stays running until
		// it is stopped from outside.
		return bTContext.status.Get();
	}
    }
}
