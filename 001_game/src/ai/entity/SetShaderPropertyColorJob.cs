using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// Sets a shader colour on the entity's main shader collection.
    /// </summary>
    public struct SetShaderPropertyColorJob
    {
        public void Call(IModelEntity self, int property, Color val)
        {
            if (self == null || self.isDisposed) return;
            self.shaderCollection.main.SetColor(property, val);
        }
    }
}
