/*
 * Copies the configured action mode, visibility and interactivity onto an NPC's model entity, but
 * only when BridgeCallLua.CheckModule accepts moduleId; otherwise the entity keeps its current
 * values.
 */
using game.ai.entity;
using game.lua;
using pure.refactor;
using UnityEngine;
using XLua;

namespace game.mono.data.npc
{
    public abstract class NpcAwaker_Dll : MonoBehaviour
    {
        [ExcelAttribute("Module", "开放模块")]
        public int moduleId = -1;
        
        public ActionMode mode;
        
        public bool visible;
        
        public bool interactive;

        public void Setup(IModelEntity en)
        {
            if (BridgeCallLua.CheckModule(moduleId))
            {
                en.mode = mode;
                en.visible = visible;
                en.interactive = interactive;
            }
        }
    }
}
