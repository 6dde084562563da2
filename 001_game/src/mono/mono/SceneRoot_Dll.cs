/*
 * Marks the root node of placed scene objects and records which kind of scene it belongs to. Only
 * one is allowed per GameObject.
 */
using pure.utils;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// 场景摆放物件，场景根节点
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class SceneRoot_Dll : MonoBehaviour
    {
        public enum SceneType
        {
            Scene,
            Place,
            UI
        }


        public SceneType type = SceneType.Scene;
    }
}
