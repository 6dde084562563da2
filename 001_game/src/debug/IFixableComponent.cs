/*
 * Two callback interfaces: one fixes a component, and one is called with a context before saving.
 */
using UnityEngine;

namespace game.debug
{
    /// <summary>
    /// 修正fix 组件模式 
    /// </summary>
    public interface IFixableComponent  
    {
        void Fix();
    }

    public interface IPreSaveCallback
    {
        void OnPresave(PresaveContext ctx);
    }


}
