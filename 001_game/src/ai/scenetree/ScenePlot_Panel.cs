/*
 * Plays a dialogue sequence in a Lua speech panel, one ScenePlot_PanelContent child at a time.
 * OnStart shows the panel for the current plot and subscribes process_next to the tree runner's
 * processNext event. Each call to process_next advances to the next child meant for this hero and
 * sends its line to the panel. Lines advance either on processNext or when the child's duration
 * plus interval has passed. When the children run out, or quick mode is seen, quick_finish
 * completes the node, removes the subscription and hides the panel.
 */
namespace game.ai.scenetree
{
    using game.lua;
    using game.mediator;
    using game.mono.mono;
    using pure.behavior;
    using pure.database.tree;
    using pure.lua;
    using pure.utils.fileTools;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using XLua;

    [TreeAttribute("scene:plotPanel")]
    public sealed class ScenePlot_Panel : SceneActBase, IDistributor
    {
        public string luaFile;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (input.mode == ProcessMode.Quick)
            {
                context.status = CompStatus.COMPLETE;
            }
            else
            {
                // Falls back to a default speech panel table when luaFile is empty. Otherwise only
                // the file name part of the path is used.
                string fileName = string.IsNullOrEmpty(this.luaFile) ? "PlotSpeakPanel_Mission" : FileTools.GetFileName(this.luaFile);
                if (!LuaManager.TryGet(fileName, out LuaTable table))
                {
                    throw new Exception("Lua file lost: " + fileName);
                }
                context.panel = table.Cast<IPlotSpeakPanel>();
                // The mediator is looked up by the panel name that the Lua table returns. It is
                // used to tell when the panel has actually opened.
                context.med = PanelManager.GetMediator(context.panel.getPanel());
                context.started = false;
                Plot_Dll _dll = input.plot;
                if (!_dll)
                {
                    throw new Exception("Plot lost");
                }
                // In a fresh context duetime is 0, so the first OnUpdate calls process_next at
                // once. Lines only begin once the mediator reports active.
                context.panel.show(_dll.plotId, _dll.canQuick, _dll.canProcess);
                input.runner.processNext.AddListener(new Action<SceneInput, SceneOutput>(this.process_next));
                context.status = CompStatus.RUNING;
            }
        }

        private void process_next(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            // No line is sent until the panel's mediator has been active at least once. After
            // that, started stays true.
            if (context.med.active)
            {
                context.started = true;
            }
            if (context.started)
            {
                if (context.currentIndex >= base.numChildren)
                {
                    this.quick_finish(context, input);
                }
                else
                {
                    ScenePlot_PanelContent child;
                    int heroId;
                    // Skips children whose heroId is neither -1 nor the current hero, so a line
                    // marked -1 is shown to every hero.
                    do
                    {
                        if (context.currentIndex >= base.numChildren)
                        {
                            this.quick_finish(context, input);
                            return;
                        }
                        // Every child must be a ScenePlot_PanelContent. Any other child type
                        // throws.
                        child = base.GetChildAt(context.currentIndex) as ScenePlot_PanelContent;
                        if (child == null)
                        {
                            throw new UnityEngine.UnityException(string.Format("child at {0} is no plot panel content", context.currentIndex));
                        }
                        context.currentIndex++;
                        heroId = child.heroId;
                    }
                    while ((heroId != -1) && (heroId != BridgeCallEntity.heroId));
                    // For example, duration 3 and interval 1 at now 20 give duetime 24.5, because
                    // an extra 0.5 seconds is added to every line. A non-positive period makes
                    // duetime infinite, so that line waits for processNext.
                    float period = child.duration + child.interval;
                    if (period <= 0f)
                    {
                        period = float.PositiveInfinity;
                    }
                    context.duetime = input.now + period + 0.5;
                    context.panel.talk(child.ToLua());
                }
            }
        }

        /// <summary>
        /// Hides the panel after removing the subscription, so no further lines are sent to it.
        /// </summary>
        private void quick_finish(Context ctx, SceneInput input)
        {
            ctx.status = CompStatus.COMPLETE;
            input.runner.processNext.RemoveListener(new Action<SceneInput, SceneOutput>(this.process_next));
            ctx.panel.hide();
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    this.quick_finish(context, input);
                }
                else if (input.now >= context.duetime)
                {
                    this.process_next(input, output);
                }
            }
            if (context.status != CompStatus.COMPLETE)
            {
                return BehaviorStatus.Running;
            }
            return BehaviorStatus.Success;
        }

        /// <summary>
        /// Only removes the subscription. The panel is not hidden here.
        /// </summary>
        protected override void OnStop(SceneInput input, SceneOutput output)
        {
            if (input.runner != null)
            {
                input.runner.processNext.RemoveListener(new Action<SceneInput, SceneOutput>(this.process_next));
            }
        }

        void IDistributor.FindRunning(IBehaviorInput input, Dictionary<int, TreeCore> to)
        {
            SceneInput sceneInput = input as SceneInput;
            if (sceneInput != null)
            {
                // currentIndex already points past the line on screen, so the child one before it
                // is reported.
                int index = base.GetContext<Context>(sceneInput).currentIndex - 1;
                if ((index >= 0) && (index < base.numChildren))
                {
                    BehaviorTree<SceneInput, SceneOutput> childAt = base.GetChildAt(index);
                    if ((childAt != null) && !to.ContainsKey(childAt.hierarchyId))
                    {
                        to.Add(childAt.hierarchyId, childAt);
                    }
                }
            }
        }

        private class Context : BTContext
        {
            /// <summary>
            /// Index of the next child to examine. It advances past every child inspected,
            /// including skipped ones.
            /// </summary>
            internal int currentIndex;
            /// <summary>
            /// Time at which OnUpdate advances to the next line without waiting for processNext.
            /// </summary>
            internal double duetime;
            internal IPlotSpeakPanel panel;
            internal MediatorCore med;
            internal bool started;

            protected override void Clean()
            {
                base.Clean();
                this.panel = null;
                this.med = null;
                this.started = false;
            }
        }
    }
}
