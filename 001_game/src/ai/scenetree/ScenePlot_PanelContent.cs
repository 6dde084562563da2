/*
 * One line of dialogue, used as a child of ScenePlot_Panel, which reads its fields and sends the
 * table from ToLua to the speech panel. Run as a node on its own, it sets itself running and keeps
 * returning Running, because nothing here ever changes its status.
 */
namespace game.ai.scenetree
{
    using pure.behavior;
    using pure.database.tree;
    using pure.lua;
    using UnityEngine;
    using XLua;

    [TreeAttribute("scene:plotPanelContent")]
    public sealed class ScenePlot_PanelContent : SceneActBase
    {
        public int langKey;
        public string audio;
        public float duration;
        public float interval;
        public int size;
        public Color color;
        public bool host;
        public int npcId;
        public bool left;
        /// <summary>
        /// A value of -1 shows the line to every hero. Any other value shows it only when it
        /// matches the current hero id.
        /// </summary>
        public int heroId;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            base.GetContext<DefaultContext>(input).status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            if (base.GetContext<DefaultContext>(input).status != CompStatus.RUNING)
            {
                return BehaviorStatus.Success;
            }
            return BehaviorStatus.Running;
        }

        /// <summary>
        /// Builds the table passed to the Lua panel. host replaces npcId, and left and audio are
        /// written only when set, so Lua sees them as absent otherwise.
        /// </summary>
        public LuaTable ToLua()
        {
            LuaTable table1 = LuaManager.NewTable();
            table1.Set<string, int>("langKey", this.langKey);
            table1.Set<string, int>("size", this.size);
            table1.Set<string, Color>("color", this.color);
            if (this.host)
            {
                table1.Set<string, bool>("host", true);
            }
            else
            {
                table1.Set<string, int>("npcId", this.npcId);
            }
            if (this.left)
            {
                table1.Set<string, bool>("left", this.left);
            }
            if (!string.IsNullOrEmpty(this.audio))
            {
                table1.Set<string, string>("audio", this.audio);
            }
            return table1;
        }
    }
}
