/*
 * Shows and hides a plain GameObject under the UI group and forwards each step to the optional Lua
 * handlers onInit, onShow and onHide, each called with the table, this view and the object.
 */
using game.ui;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace game.mediator
{
    [LuaCallCSharp]
    public class SimpleView : UIRendererBase
    {
        public GameObject go;
        public LuaTable table;

        protected override Transform renderRoot => go.transform;

        /// <summary>
        /// Reparents with local values kept and activates before calling onShow, so the handler
        /// sees the object live.
        /// </summary>
        public void Show()
        {
            var parent = CanvasManager.uiGroup.transform;
            go.transform.SetParent(parent, false);
      
            GameObjectUtils.SetActive(go, true);
           
            if(table.TryGet("onShow", out LuaFunction func))
            {
                func.Action(table, this, go);
            }
        }

        public void Hide()
        {
            go.transform.SetParent(null, false);
            GameObjectUtils.SetActive(go, false);
            if(table.TryGet("onHide", out LuaFunction func))
            {
                func.Action(table, this, go);
            }
        }

        public void Init()
        {
            if(table.TryGet("onInit", out LuaFunction func))
            {
                func.Action(table, this, go);
            }
        }
    }
}
