/*
 * Hook that adjusts a bullet's GameObject; IBullet.modifiers holds a list of them.
 */
namespace game.ai.firefx {

    using UnityEngine;
    public interface IBulletRenderModifier {
        void Modify(IBullet b, GameObject go);
    }

}
