/*
 * Opens or closes a named panel through PanelManager when started, then completes at once or stays
 * running, as runMode chooses. When restoreAsExit is set, stopping the node reverses what start
 * did: it closes a panel start opened or reopens one start closed.
 */
using game.ai.entity;
using game.mediator;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:panel")]
    public class AIAct_Panel : CpxAction
    {
        public string panel;
        public bool show;
        public bool restoreAsExit;
        public RunMode runMode;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            if (show)
            {
                PanelManager.Open(panel);
            }
            else
            {
                PanelManager.Close(panel);
            }

            switch (runMode)
            {
                // Forever never completes on its own; the node keeps running until the tree stops
                // it.
                case RunMode.Forever: ctx.status = CompStatus.RUNING;break;
                case RunMode.Once: ctx.status = CompStatus.COMPLETE;break;
                default: throw new System.ArgumentOutOfRangeException();
            }
        }

        protected override pure.behavior.BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            return ctx.status.Get();
        }

        protected override void OnStop(CpxInput input, CpxOutput output)
        {
            // The restore applies in both run modes.
            if (restoreAsExit) {
                if (show)
                {
                    PanelManager.Close(panel);
                }
                else
                {
                    PanelManager.Open(panel);
                }
            }
        }
    }
}
