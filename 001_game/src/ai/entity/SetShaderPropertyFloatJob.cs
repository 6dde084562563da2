namespace game.ai.entity
{
    /// <summary>
    /// Sets a shader float (or the render queue) on the entity's main shader collection; its
    /// renderers pick it up on their next tick.
    /// </summary>
    public struct SetShaderPropertyFloatJob
    {
        public void Call(IModelEntity self, int property, float val)
        {
            if (self == null || self.isDisposed) return;
            self.shaderCollection.main.SetFloat(property, val);
        }
    }
}
