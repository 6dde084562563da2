/*
 * Raises a HitProof_Shield built from the controller and the sight data while the node runs. It is
 * entered in OnStart and exited when duration runs out or the context is cleaned. With a duration
 * of 0 or less the shield stays up and the node keeps returning Running until its context is
 * cleaned.
 */
using game.ai.entity;
using game.mono.range;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:shield", ScriptUsage.Client)]
    public sealed class FireFxAct_Shield : FirefxAction
    {
        class Context : BTContext
        {
            internal double prevTime;
            internal double totalPass;
            HitProof_Shield _info;
            /// <summary>
            /// Resets the timer and stores what Enter returns, so Clear can later call Exit on that
            /// shield.
            /// </summary>
            internal void Start(FireFxInput input, FireFxAct_Shield def)
            {
                prevTime = input.now;
                totalPass = 0;
                _info = new HitProof_Shield(input.ctrl, def.sight).Enter();
            }
            /// <summary>
            /// The null check lets Clear run a second time, or before Start, without calling Exit
            /// again.
            /// </summary>
            internal void Clear()
            {
                if(_info != null)
                {
                    _info.Exit();
                }
                _info = null;
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
            }
        }
        public float duration;
        public TimeScaleType timeScaleType;

        public SightData sight;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            context.Start(input, this);
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            // The duration test comes first, so a non-positive duration never calls TimeUp and
            // never finishes the node.
            if (context.status == CompStatus.RUNING && duration > 0 && input.TimeUp(timeScaleType, duration, ref context.prevTime, ref context.totalPass))
            {
                context.Clear();
                context.status = CompStatus.COMPLETE;
            }
            return context.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
