/*
 * Applies a change to a Graphic3D using the given GameObject.
 */
using UnityEngine;

namespace game.ui
{
    public interface IGraphic3DModifier
    {
        void Modify(Graphic3D g, GameObject m);
    }
}
