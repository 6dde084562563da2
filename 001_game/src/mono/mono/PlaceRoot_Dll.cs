using game.manager;
using pure.physic;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// The root of a place: while enabled it is the scene's root (SceneCenter.root). It gives the
    /// physics mode the place's characters and nav mesh use, and the sprite of the place's name.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class PlaceRoot_Dll : MonoBehaviour
    {
        public PhysicMode pmode = PhysicMode.UseGravity | PhysicMode.UseGeometry | PhysicMode.UseCollide;

        public Sprite nameSprite;

        protected virtual void OnEnable()
        {
            SceneCenter.root = this;
        }

        protected virtual void OnDisable()
        {
            if (SceneCenter.root == this)
                SceneCenter.root = null;
        }
    }
}
