/*
 * Shows or hides a Lua plot film panel and completes immediately. The panel table comes from the
 * file name in luaFile, or a default table when luaFile is empty. A missing table or a missing
 * plot throws.
 */
namespace game.ai.scenetree
{
    using game.mono.mono;
    using pure.behavior;
    using pure.database.tree;
    using pure.lua;
    using pure.utils.fileTools;
    using System;
    using XLua;

    [TreeAttribute("scene:filmScreen")]
    public sealed class ScenePlot_FilmScreen : SceneActBase
    {
        public bool openPanel;
        public string luaFile;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            // Only the file name part of luaFile is used as the Lua table key.
            string fileName = string.IsNullOrEmpty(this.luaFile) ? "PlotFilmMediator_Mission" : FileTools.GetFileName(this.luaFile);
            LuaTable table;
            if (!LuaManager.TryGet(fileName, out table))
            {
                throw new Exception("lua file lost: " + fileName);
            }
            IPlotPanel panel = table.Cast<IPlotPanel>();
            Plot_Dll _dll = input.plot;
            if (!_dll)
            {
                throw new Exception("no plot found");
            }
            // In quick mode with openPanel set, the panel is neither shown nor hidden.
            if (this.openPanel && (input.mode == ProcessMode.Normal))
            {
                panel.show(_dll.plotId, _dll.canQuick, _dll.canProcess);
            }
            else if (!this.openPanel)
            {
                panel.hide();
            }
            // Completes within OnStart, so OnUpdate only has to report success.
            base.GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
