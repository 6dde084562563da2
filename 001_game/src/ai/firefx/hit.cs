/*
 * Hit-phase action nodes for fire-effect behavior trees apply buffs and buff or fight events to
 * the host and input.currentTarget, fill output.damageCalc, build the knockback description in
 * output.hitInfo, add time-scale slowdowns, test the target's type and end the fight. Most nodes
 * set COMPLETE in OnStart and return Success from OnUpdate unconditionally. output carries state
 * between nodes of one tree. AddHitPower accumulates into output.hitPowerAdded, which HitAway and
 * HitDnf add to their power, so it must run earlier in the tree to count, and both knockback nodes
 * reuse an existing output.hitInfo or create one.
 */
using game.ai.entity;
using game.ai.entity.handler.dnf;
using game.lua;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.assetdb;
using game.asset;
using UnityEngine;
using game.manager;
using pure.utils.mathTools;
using pure.stateMachine;
using game.ai.machine.vo;
using System;
using pure.utils.enumeration;
using pure.utils.timeScale;
using pure.utils.tween;

namespace game.ai.firefx {
    [Tree("fx:hit_buff")]
    public sealed class FireFxHit_Buff : FirefxAction {
        public int buff;
        /// <summary>
        /// In these relation flags, the Self bit buffs the host and any bit matching the host's
        /// relation to currentTarget buffs the target; both can apply in one run.
        /// </summary>
        public Relation target;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            if ((target & Relation.Self) != 0) {
                BridgeSkillUtils.AddTempBuff(input.host.id, buff);
            }
            var attack = input.host.GetRelationTo(input.currentTarget);
            if ((target & attack) != 0) {
                BridgeSkillUtils.AddTempBuff(input.currentTarget.id, buff);
            }
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }
    
    [Tree("fx:add_buff", ScriptUsage.editor)]
    public class FireFxHit_AddBuff : FirefxAction {
        public int buff;
        public Relation target;
        /// <summary>
        /// duration and maxOverlay are passed into FxBuffVO unchanged, including their -1 defaults.
        /// </summary>
        public float duration = -1;
        public int maxOverlay = -1;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var me = input.host;
            if ((target & Relation.Self) != 0) {
                BridgeSkillUtils.AddBuff(new FxBuffVO {
                    hostId = me.id,
                    targetId = me.id,
                    buffId = buff,
                    duration = duration,
                    maxOverlay = maxOverlay
                });
            }
            var attack = input.currentTarget;
            // Without a current target only the self branch can apply.
            if (attack != null) {
                var value = me.GetRelationTo(attack);
                if ((target & value) != 0) {
                    BridgeSkillUtils.AddBuff(new FxBuffVO {
                        hostId = me.id,
                        targetId = attack.id,
                        buffId = buff,
                        duration = duration,
                        maxOverlay = maxOverlay
                    });
                }
            }
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }

    [Tree("fx:hit_damage", ScriptUsage.editor)]
    public sealed class FireFxHit_Damage : FirefxAction {
        public int moveIndex;
        public int buff;
        public int scope;
        public int ceoffMode;
        public int elementMode;
        public int rangeMode;
        public int weaponMode;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var host = input.host;
            var attack = input.currentTarget;
            var calc = output.damageCalc;
            calc.moveIndex = moveIndex;
            calc.scope = scope;
            calc.ceoffMode = ceoffMode;
            calc.elementMode = elementMode;
            calc.rangeMode = rangeMode;
            calc.weaponMode = weaponMode;
            calc.hitQty = input.hitCount;
            calc.totalHitQty = input.totalHitCount;
            calc.fxIndex = input.fxIndex;

            // attackAngle is the angle in degrees (0 to 180) between the host-to-target direction
            // and the target's facing, which is Vector3.forward rotated by its orientation; e.g. a
            // target facing straight away from the host gives 0, and one facing the host gives
            // 180.
            var aspect = attack.position - host.position;
            var tv = aspect.normalized;
            var av = VectorMath.Rotate(Vector3.forward, attack.orientation);
            calc.attackAngle = Vector3.Angle(tv, av);

            
            // Assigned back before HitContext is built, so hit-proof handlers that read output see
            // the filled-in fields.
            output.damageCalc = calc;

            var ctx = new HitContext {
                output = output,
                attacker = input.host,
            };
            // The target's hit-proof collection handles the OnDamage phase before the attacker's
            // temporary buff is added.
            attack.hitProofCollection.OnHit(HitPhase.OnDamage, ref ctx);
            BridgeSkillUtils.AddTempBuff(host.id, buff);
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }

    [Tree("fx:hit_away")]
    public sealed class FireFxHit_HitAway : FirefxAction {
        public float duration;
        public EaseType easeType;
        public float distance;
        public int maxAngles;

        public BuffPropertySource powerSource;
        public int power;
        public int collideBuffId;
        public float stun;

        public BuffPropertySource distanceSource;

        /// <summary>
        /// A target can be knocked away only if it exists, has data that allows hit-fly, is active,
        /// is not dead, executing or inactivated, and its antiHit does not exceed p; e.g. antiHit
        /// 30 blocks power 25 but not 30 or 35.
        /// </summary>
        private static bool is_hittable(IModelEntity en, float p) {
            if (en == null) return false;
            var data = en.data;
            if (data == null) return false;
            if (!data.canHitFly) return false;
            if (en.antiHit.Get() > p) return false;
            if (!en.active) return false;
            var mode = en.mode;
            if (mode == ActionMode.Dead || mode == ActionMode.Execute || mode == ActionMode.InActivate) return false;
            return true;
        }

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            // Set first so the node still succeeds when the target is not hittable and OnStart
            // returns early; in that case output.hitInfo is left untouched.
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
            var attack = input.currentTarget;
            // Power sums the node's own power under the Self flag, buff property 4 under the Buff
            // flag, and hitPowerAdded from earlier nodes; e.g. 20 + 0 + 15 = 35.
            var power = 0f;
            if ((powerSource & BuffPropertySource.Self) != 0) {
                power += this.power;
            }
            if ((powerSource & BuffPropertySource.Buff) != 0) {
                power += input.fxSource.getBuffProperty(4);
            }

            power += output.hitPowerAdded;
            if (!is_hittable(attack, power)) {
                return;
            }

            var distance = this.distance;
            if ((distanceSource & BuffPropertySource.Buff) != 0) {
                // Buff property 5 acts as a relative bonus; e.g. distance 2 with property 0.5
                // becomes 3.
                distance *= 1 + input.fxSource.getBuffProperty(5);
            }
            var hitInfo = output.hitInfo;
            // A hitInfo left by an earlier node is reused, and the setter chain overwrites its
            // fields.
            hitInfo ??= new HitInfo();
            output.hitInfo = hitInfo
                .SetAttacker(input.host)
                .SetSelf(attack)
                .SetTween(duration, easeType)
                .SetSource(HitSource.Hit | HitSource.Move | HitSource.Fly)
                .SetStun(stun, stun)
                .SetPush(distance, collideBuffId);
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE ? BehaviorStatus.Success : default(BehaviorStatus);
        }
    }

    [Tree("fx:hit_dnf")]
    public sealed class FireFxHit_HitDnf : FirefxAction {

        public BuffPropertySource powerSource;
        public PunchPower ground;
        public PunchPower air;
        public bool fly;

        public int collideBuffId;
        public int maxAngles;

        public float ignoreAnimInterval;

        /// <summary>
        /// Returns how far p exceeds the target's weight, or -1 when the target is missing,
        /// inactive, dead, executing, inactivated or without data, when antiHit exceeds p, when it
        /// lacks canHitFly (fly) or canPush (not fly), or when its weight exceeds p; e.g. p 50 with
        /// weight 30 gives 20, and weight 50 gives 0.
        /// </summary>
        private float get_powerlength(IModelEntity target, float p) {
            if (target == null) return -1;
            if (!target.active) return -1;
            var mode = target.mode;
            if (mode == ActionMode.Dead || mode == ActionMode.Execute || mode == ActionMode.InActivate) return -1;
            var data = target.data;
            if (data == null) return -1;
            if (target.antiHit.Get() > p) return -1;
            if (fly) {
                if (!data.canHitFly) return -1;
            }
            else {
                if (!data.canPush) return -1;
            }

            var phy = target.physic;
            if (phy.weight > p) return -1;
            return p - phy.weight;
        }

        /// <summary>
        /// Same power sum as hit_away, except that the Self part comes from the given PunchPower.
        /// </summary>
        private float get_power(FireFxInput input, FireFxOutput output, PunchPower power) {
            float p = 0;
            if ((powerSource & BuffPropertySource.Self) != 0) {
                p += power.power;
            }
            if ((powerSource & BuffPropertySource.Buff) != 0) {
                p += input.fxSource.getBuffProperty(4);
            }
            return p + output.hitPowerAdded;
        }

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
            var attack = input.currentTarget;

            // Power and the length cap both use the ground settings even for an airborne target;
            // air only changes the direction and magnitude below.
            var power = get_power(input, output, ground);
            var powerLength = this.get_powerlength(attack, power);
            powerLength = Math.Min(powerLength, ground.maxPower);

            var hitInfo = output.hitInfo;
            hitInfo ??= new HitInfo();
            output.hitInfo = hitInfo.SetInfoType(HitInfoType.Dnf)
                .SetAttacker(input.host)
                .SetSelf(attack)
                .SetStun(1, 1)
                .SetPush(0, collideBuffId);


            var source = HitSource.Hit;
            // hitInfo.power records the punch that matches the target's current ground or air
            // state.
            var dnf = hitInfo.power = attack.hitCollection.onAir ? air : ground;
            // Only a positive length adds Move; 0 or -1 leaves a plain hit with no velocity set
            // here.
            if (powerLength > 0) {//计算位移
                source |= HitSource.Move;

                // The punch angle builds a direction before rotation; e.g. angle.x 1 and angle.y 1
                // give (0, 1, 1), normalized to about (0, 0.707, 0.707), which a grounded target
                // with length 20 scales to about (0, 14.1, 14.1) before it is rotated by the
                // host's orientation.
                var random = new Vector3(0, dnf.angle.y, dnf.angle.x);
                var power_v = random.normalized;

                if (attack.hitCollection.onAir) {
                    // Airborne targets get the air punch's power capped by its maxPower, and
                    // powerLength only decides whether they move at all.
                    power_v *= Math.Min(dnf.power, dnf.maxPower);
                }
                else {
                    power_v *= powerLength;
                }
                power_v = VectorMath.Rotate(power_v, input.host.orientation);
                hitInfo.velocity = power_v;
                hitInfo.ignoreAnimInterval = ignoreAnimInterval;
                // Fly is added only together with Move.
                if (fly) {
                    source |= HitSource.Fly;
                }
            }

            // Source is applied last because Move and Fly depend on the length test above.
            hitInfo.SetSource(source);
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE ? BehaviorStatus.Success : default(BehaviorStatus);
        }
    }

    [Tree("fx:call_buff")]
    public sealed class FireFxHit_CallBuff : FirefxAction {
        public BuffPhase phase;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            // -1 stands for no current target.
            long i = input.currentTarget != null ? input.currentTarget.id : -1L;
            BridgeSkillUtils.CallBuff(input.host.id, i, phase, input.fxSource);
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }

    [Tree("fx:fight_event")]
    public sealed class FireFxHit_CallFightEvent : FirefxAction {
        public int phase;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            // Same -1 convention for a missing target as call_buff.
            long i = input.currentTarget != null ? input.currentTarget.id : -1L;
            BridgeSkillUtils.CallFightEvent(input.host.id, i, phase, input.fxSource);
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }

    [Tree("fx:add_hit_power")]
    public class FireFxHit_AddHitPower : FirefxAction {
        public int power;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
            // Adds rather than assigns, so add_hit_power nodes of 10 and 5 together give later
            // knockback nodes 15 more power on the same output.
            output.hitPowerAdded += power;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }

    [Tree("fx:hitbreak")]
    public sealed class FireFxHit_Break : FirefxAction {
        public float duration;
        public TimeScaleType scaleType;
        public float scale;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var context = GetContext<DefaultContext>(input);
            // duetime is absolute, so now 10 with duration 0.1 expires at 10.1.
            var arg = new TimeScaleData {
                scale = TimeScale.one.SetScale(scaleType, scale),
                duetime = duration + input.now,
            };
            input.AddTimeScale(arg);
            context.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }

    [Tree("fx:check_hit_target")]
    public sealed class FireFxHit_CheckHitTarget : FirefxAction {
        public EntityType entityType;
        public NpcType npcType;
        public bool check;

        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            var context = GetContext<DefaultContext>(input);
            var en = input.currentTarget;
            // With no target the node fails whatever check is set.
            if (en == null) {
                context.status = CompStatus.FAILURE;
                return;
            }
            var isTarget = check_target(en);
            // Setting check to false inverts the result.
            context.status = (isTarget == check) ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        /// <summary>
        /// Entity type bits must overlap entityType, and npcType is tested only for entities with
        /// the Npc bit, so a non-NPC that matches entityType passes whatever npcType is.
        /// </summary>
        private bool check_target(IModelEntity en) {
            if ((en.entityType & entityType) == 0) {
                return false;
            }
            if ((en.entityType & EntityType.Npc) != 0 && (en.npcType & npcType) == 0) {
                return false;
            }
            return true;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return (GetContext<DefaultContext>(input).status != CompStatus.COMPLETE) ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }
    }

    [Tree("fx:hit_end")]
    public sealed class FireFxHit_End : FirefxAction {
        protected override void OnStart(FireFxInput input, FireFxOutput output) {
            output.EndFight(input, input.currentTarget);
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) {
            return BehaviorStatus.Success;
        }
    }
}
