/*
 * Shows a plot announcement through a Lua panel for a set time. Start resolves the Lua table: the
 * default PlotAnnounceMediator_Main, or the file name of luaFile when one is given. It casts the
 * table to IPlotAnnouncePanel, looks up the panel's mediator, shows langTxt and records the start
 * time. Update keeps returning Running until more than time has passed, then hides the panel and
 * succeeds.
 */
using game.ai.scenetree;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using pure.utils.fileTools;

namespace dorlabex.ai.scene {
    public sealed class ScenePlot_Announce : SceneActBase {
        private sealed class Context : BTContext {
            internal int currentIndex;
            internal double duetime;
            
            internal IPlotAnnouncePanel panel;
            internal game.mediator.MediatorCore med;
            internal bool started;
            
            internal double startTime;
            /// <summary>
            /// Clean drops the panel and mediator references and resets started and startTime so
            /// that a reused context starts from scratch.
            /// </summary>
            protected override void Clean() {
                base.Clean();
                panel = null;
                med = null;
                started = false;
                startTime = 0;
            }
        }
        
        public string luaFile;
        public string langTxt = string.Empty;
        public double time;

        protected override void OnStart(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);

            var luaName = string.IsNullOrEmpty(luaFile) ? "PlotAnnounceMediator_Main" : FileTools.GetFileName(luaFile);
            // A missing table throws instead of completing, because every later step calls into
            // the panel.
            if (!LuaManager.TryGet(luaName, out var luaTable)) {
                throw new System.Exception($"Lua file lost: {luaName}");
            }
            context.panel = luaTable.Cast<IPlotAnnouncePanel>();
            context.med = game.mediator.PanelManager.GetMediator(context.panel.getPanel());
            context.started = false;
            context.panel.show(langTxt);
            context.startTime = input.now;
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
            var context = GetContext<Context>(input);

            if (context.status == CompStatus.RUNING) {
                // The comparison is strict: with time 3 and a start at 10, an update at 13 keeps
                // running, and one at 13.1 hides the panel.
                if (input.now - context.startTime > time) {
                    context.panel.hide();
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
