using pure.utils.material;
using UnityEngine;
using UnityEngine.Rendering;

namespace game.ai.entity
{
    /// <summary>
    /// Sets the shadow casting mode of every renderer under the entity's model.
    /// </summary>
    public struct SetShadowCastJob
    {
        public void Call(IModelEntity self, ShadowCastingMode mode)
        {
            if (self == null || self.isDisposed) return;
            self.GetComponentsInChildren<Renderer>().SetShadowCast(mode);
        }
    }
}
