/*
 * While the Chaos buff is active, makes the entity keep attacking in random directions. It builds
 * an attack from slot 0, aims it at a random angle and range, and runs an AttackRunner until Done.
 * It then fires again on the same update. OnBuffEnter logs an error for non-host entities but does
 * not stop the buff.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.firefx;
using game.ai.machine.vo;
using game.lua;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine
{
    /// <summary>
    /// chaos bom
    /// </summary>
    [CpxAction("ai:buffchaos")]
    public class AIAct_BuffChaos : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Tick(input);

            return ctx.status.Get();
        }

        sealed class Context : RpxBuffContext
        {
            AttackRunner _runner;


            protected override BuffControlMode buffMode => BuffControlMode.Chaos;

            protected override void OnBuffEnter()
            {
                //error, so not check
                if (!model.isHost)
                    Debug.LogError("Buff Chaos if for host only");
            }

            /// <summary>
            /// The runner is ticked before the fire check, so when it finishes, the next attack
            /// starts in the same update with no idle frame.
            /// </summary>
            protected override void UpdateBuff(double now)
            {
                if (_runner != null)
                {
                    _runner.Tick(now);
                    if (_runner.Done)
                        remove_fire();
                }

                if (_runner == null)
                    tryfire();
            }


            void tryfire()
            {
                // If no attack can be built, no runner is made and the next update tries again.
                if (BridgeSkillUtils.TryOptAttackVO(new OperationVO() { slot = 0 }, out AttackVO vo))
                {
                    // One random value sets both the aim direction and the entity's orientation;
                    // nextRandom 0.5 gives 180.
                    var rot = model.nextRandom * 360f;
                    Vector3 dir = VectorMath.Rotate(Vector3.forward, rot);
                    dir = dir.normalized;
                    // Mathf.Lerp clamps its factor, so the target distance stays between minRange
                    // and maxRange; for example, min 2, max 6 and 0.5 give 4.
                    dir *= Mathf.Lerp(vo.minRange, vo.maxRange, model.nextRandom);

                    model.orientation = rot;
                    vo.position = model.position + dir;
                    _runner = new AttackRunner();
                    _runner.SetVO(vo).SetEntity(model).Enter();
                }
            }

            /// <summary>
            /// The runner is disposed and dropped, both when it is done and when the buff ends.
            /// </summary>
            void remove_fire()
            {
                if (_runner != null)
                {
                    _runner.Dispose();
                    _runner = null;
                }
            }

            protected override void OnBuffExit()
            {
                remove_fire();
            }
        }
    }
}
