/*
 * Getter and setter for an array of Unity components of type T.
 */
using UnityEngine;

namespace game.mono.interfaces {

    /// <summary>
    /// 组件集合接口（用于对GameObject批量处理）
    /// </summary>
    public interface IComponentGroup <T> where T : Component{
        T[] GetList();
        void SetList(T[] val);
    }

}
