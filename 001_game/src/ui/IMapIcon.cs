/*
 * A map icon for one scene object inside a map container. It has Enter and Exit calls, and
 * UpdateNow takes the current time and a host entity and returns a bool.
 */
using game.ai.entity;
using UnityEngine;

namespace game.ui
{
    public interface IMapIcon
    {
        ISceneObject entity { get;}

        RectTransform rectTransform { get; }

        MapContainer_Dll container { get; }

        bool rotatable { get; }
        
        void Enter();

        bool UpdateNow(double now , IModelEntity host);
        
        void Exit();
    }
}
