/*
 * A scene-tree action that closes the named panel for the host on start. Both outcomes mark the
 * context complete, and an error is logged when no view comes back, so update returns Success on
 * its first call. The branch that waits for the view to go inactive only acts while the context is
 * running.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;

namespace dorlabex.ai.scene {
    public sealed class SceneNpc_ClosePanel : SceneActBase {
        private sealed class Context : BTContext {
            internal game.mediator.MediatorCore view;
            internal bool alreadyClose;
            
            /// <summary>
            /// Clean clears the view reference and the flag so that a reused context starts fresh.
            /// </summary>
            protected override void Clean() {
                base.Clean();
                view          = null;
                alreadyClose = false;
            }
        } 

        public string panel;

        protected override void OnStart(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);
            // A null result from Close is treated as a lost panel and logged, but the action still
            // completes.
            context.view = game.mediator.PanelManager.Close(panel,input.host.id);
            if (context.view == null) {
                context.status = CompStatus.COMPLETE;
                GlobalLogger.Error("panel {0} lost", panel);
            } else {
                context.status = CompStatus.COMPLETE;
            }

        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);

            if (context.status == CompStatus.RUNING) {
                if (!context.view.active) {
                    context.alreadyClose = true;
                    context.status = CompStatus.COMPLETE;
                }
            }

            if (context.status == CompStatus.COMPLETE) {
                return BehaviorStatus.Success;
            }

            return BehaviorStatus.Running;
        }
    }
}
