/*
 * Turns the host's fire input into queued attacks. While the status is running, each OnUpdate
 * calls pick. pick skips when the attack collection is locked, when the interval check fails, when
 * there is no Fire operation, or when a pending attack already covers the input. Otherwise it
 * builds an attack from the input, requires a focus target for skills that need one, places the
 * attack by its locate mode and adds it to the collection. The per-run Context keeps only the time
 * of the last pick that passed the interval check.
 */
using System;
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.personality;
using game.lua;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine
{
    //行为.操控攻击
    [CpxAction("h:clientIOAttack", pure.assetdb.ScriptUsage.GameDefined)]
    public sealed class ClientAct_IOAttack : CpxAction
    {
        public IOAttackMode mode;
        public float interval;

        #region 函数

        private static IModelEntity search_target(IModelEntity self) // 关注目标
        {
            // Bad focus targets are dropped first. A missing focus is then searched for and stored
            // in the HostFocus slot so that later picks reuse it.
            HostTargetTools.RemoveIfBad(self);
            var en = self.targets.Get(TargetType.HostFocus);
            if (null == en)
            {
                en = HostTargetTools.FindFocus(self);
                if (en != null)
                {
                    self.targets.Set(TargetType.HostFocus, en);
                }
            }

            return en;
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;
            // Starting from zero, the first pick passes the interval check once the input time is
            // at least interval.
            ctx.time = 0;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var model = input.GetEntity<IModelEntity>();
            if (ctx.status == CompStatus.RUNING)
            {
                pick(ctx, model, input.now);
            }

            return ctx.status.Get();
        }

        private static void fetch_entity_position(IModelEntity model, AttackVO vo, ref OperationVO info)
        {
            // Position priority is an active Move operation first, which the entity also turns to
            // face. Next comes the input's world point, unless it is the zero vector. Last comes a
            // point ahead along the entity's facing at max(maxRange, 1): maxRange 0.4 gives 1 unit
            // ahead, and 6 gives 6.
            if (model.operation.TryGet(OperationCode.Move, out var move))
            {
                vo.position = move.world;
                model.LookAt(move.world);
            }
            else if (info.world != Vector3.zero)
            {
                vo.position = info.world;
            }
            else
            {
                vo.position = model.position + (VectorMath.Rotate(Vector3.forward, model.orientation) *
                                                Math.Max(vo.maxRange, 1));
            }
        }

        private static bool is_attack_empty(IModelEntity model)
        {
            var col = model.attackCollection;
            // Empty means no current attack and no next attack that is ready.
            return col.current == null && (col.next == null || !col.next.ready);
        }
      
        private bool check_interval(Context ctx, IModelEntity model, double now)
        {
            // With the collection empty the check always passes; otherwise picks need interval
            // seconds since the last accepted one. For example, with interval 0.5 and the last
            // accepted pick at 10.0, a busy pick at 10.3 is refused and one at 10.5 passes. The
            // time is stored here even if pick later returns early.
            if (!is_attack_empty(model) && now - ctx.time < interval)
            {
                return false;
            }

            ctx.time = now;
            return true;
        }

        private static bool get_target(IModelEntity self, out IModelEntity en)
        {
            var target = self.targets.Get(TargetType.HostFocus);
            // Only an active HostFocus target counts; unlike search_target, this never searches.
            if (target is { active: true })
            {
                en = target;
                return true;
            }

            en = null;

            return false;
        }

        private void pick(Context ctx, IModelEntity model, double now)
        {
            if (model.attackCollection.locked)
            {
                return;
            }

            if (false == check_interval(ctx, model, now))
            {
                return;
            }

            if (false == model.operation.TryGet(OperationCode.Fire, out var info))
            {
                return;
            }


            var prevVo = model.attackCollection.next;

            // A pending next attack blocks new input if it is already ready, came from the same
            // slot, or a LocateEnd operation is present.
            if (prevVo != null && (prevVo.ready || prevVo.slot == info.slot ||
                                   model.operation.TryGet(OperationCode.LocateEnd, out var _)))
            {
                //如果二个命令全都相同时候忽略
                return;
            }

            //创建输入数据
            if (false == BridgeSkillUtils.TryOptSkill(info, out AttackVO vo))
            {
                return;
            }

            // search_target also fills HostFocus, which the AutoLock branch below then reads.
            if (BridgeSkillUtils.MustTarget(vo.skillId) && search_target(model) == null)
            {
                BridgeSkillUtils.NotifyNoTarget();
                return;
            }

            vo.type = FireLocation.AssignPosition;
            switch (vo.locateMode)
            {
                case SkillLocateMode.FaceTo:
                    vo.MarkReady();
                    fetch_entity_position(model, vo, ref info);
                    break;
                case SkillLocateMode.AutoLock:
                    vo.MarkReady();
                    if (get_target(model, out var en))
                    {
                        vo.position = en.position;
                        vo.target = en;
                        vo.type = FireLocation.Target;
                    }
                    else
                    {
                        fetch_entity_position(model, vo, ref info);
                    }

                    break;
                case SkillLocateMode.ManualLocate:
                    // ManualLocate is not marked ready and gets no position here, keeping the
                    // AssignPosition type.
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            vo.slot = info.slot;
            model.attackCollection.Add(vo);

            // StopAsSkillGet mode ends after one queued attack. Other modes keep taking input.
            if (mode == IOAttackMode.StopAsSkillGet)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }
        #endregion

        #region ctx

        private sealed class Context : RpxContext
        {
            internal double time;
        }

        #endregion
    }
}
