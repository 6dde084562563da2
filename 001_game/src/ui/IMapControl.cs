/*
 * A ticked map control; callers set its offset and its camera rotation.
 */
using pure.ticker;
using UnityEngine;

namespace game.ui
{
    public interface IMapControl : ITicker
    {
        Vector2 offset { set; }
        float cameraRotate { set; }

        void OnSceneChange();
    }
}
