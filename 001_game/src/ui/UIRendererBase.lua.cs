/*
 * Marks UIRendererBase for xLua binding generation, adds a layer policy enum and a string indexer
 * that returns FindChild's result.
 */
using UnityEngine;
using System.ComponentModel;
using XLua;

namespace game.ui
{
    [LuaCallCSharp] public abstract partial class UIRendererBase
    {
        public enum LayerPolicy
        {
            [Description("顶部")] Top,
            [Description("底部")] Buttom
        } 
        
        [BlackList]
        public Transform this[string pname] { 
            get { return FindChild(pname); }
        } 
    }
}
