namespace game.ai.entity
{
    /// <summary>
    /// Turns a shader keyword (by its ShaderProperty id) on or off on the entity's main shader
    /// collection.
    /// </summary>
    public struct SetShaderKeywordEnabledJob
    {
        public void Call(IModelEntity self, int key, bool val)
        {
            if (self == null || self.isDisposed) return;
            self.shaderCollection.main.SetKeyword(key, val);
        }
    }
}
