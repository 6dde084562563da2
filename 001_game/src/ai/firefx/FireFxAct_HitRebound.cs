/*
 * Registers a HitProof_Rebound on the host for a scaled time window and completes once the proof
 * reports a hit. The Context owns that proof: Start creates it and adds it to
 * host.hitProofCollection, count reads its hitCount, and Clear exits it. When the window ends, the
 * status becomes COMPLETE if any hit was counted and FAILURE otherwise, and the proof is exited. A
 * hit before that completes the node at once and leaves the proof to be exited by Clean.
 */
using game.ai.entity;
using game.mono.range;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.timeScale;

namespace game.ai.firefx
{
    [Tree("fx:hitrebound", ScriptUsage.PluginExecute)]
    public sealed class FireFxAct_HitRebound : FirefxAction
    {
        public float duration;
        public TimeScaleType timeScaleType;
        public SightData sight;
        public float stun;

        #region Nested type: Context

        sealed class Context : BTContext
        {
            internal double prevTime;
            internal double totalPass;

            HitProof_Rebound _vo;
            internal int count => _vo == null ? 0 : _vo.hitCount;

            internal void Start(FireFxInput input, FireFxOutput output, FireFxAct_HitRebound def)
            {
                _vo = new HitProof_Rebound(input, output, def);
                input.host.hitProofCollection.Add(_vo);
                prevTime = input.now;
                totalPass = 0;
            }

            internal void Clear()
            {
                if (_vo != null)
                {
                    _vo.Exit();
                    _vo = null;
                }

                _vo = null;
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
            }
        }

        #endregion

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Start(input, output, this);
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // TimeUp receives prevTime and totalPass by ref, so the elapsed time carries over
                // between updates. The status is decided before Clear because Clear drops the
                // proof, and count would then read 0.
                if (input.TimeUp(timeScaleType, duration, ref ctx.prevTime, ref ctx.totalPass))
                {
                    ctx.status = ctx.count > 0 ? CompStatus.COMPLETE : CompStatus.FAILURE;
                    ctx.Clear();
                }

                if (ctx.count > 0)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            switch (ctx.status)
            {
                case CompStatus.RUNING:
                    return BehaviorStatus.Failure;
                case CompStatus.COMPLETE:
                    return BehaviorStatus.Success;
                default:
                    return BehaviorStatus.Running;
            }
        }
    }
}
