/*
 * Runs a nested state machine as an action. OnStart looks up a machine by file name without
 * extension, binds a per-node RpxController to the same entity, machine and parent control, and
 * switches it to that machine. OnUpdate advances the nested controller while the node is running.
 */
using pure.assetdb;
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.database.tree;
using IO = System.IO;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 动作节点-子状态机
    /// </summary>
    [CpxAction("actionSubControl")]
    public class CpxAct_SubControl : CpxAction
    {
        class Context : RpxContext
        {
            protected override void Clean()
            {
                base.Clean();
                // Cleaning the context exits the nested controller, so it does not keep its state
                // after the node is done.
                this.control.Exit();
            }

            public RpxController control = new RpxController();
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string file;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var context =  this.GetContext<Context>(input);
            context.status = CompStatus.RUNING;
            //获取目标状态机
            if (!MachineFileUtils.TryGet(IO.Path.GetFileNameWithoutExtension(file), out var ctrl))
            {
                GlobalLogger.Error(input.control.source.id + " sub control " + file + " is nil");
                // A missing machine leaves the node failed, and the nested controller is never
                // bound.
                context.status = CompStatus.FAILURE;
                return;
            }
           
            context.control.Set(input.entity as IComplexEntity, input.machine, input.control);
            // The nested controller shares the parent control's instance id.
            context.control.instanceID = input.control.instanceID;
            context.control.ChangeSource(ctrl);

            
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<Context>(input);
            // The nested machine advances only while the context is running; otherwise the stored
            // status is returned unchanged.
            if (context.status == CompStatus.RUNING) context.control.UpdateNow(input.now);
            return context.status.Get();
        }
    }
}
