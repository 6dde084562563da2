using pure.stateMachine.core;

namespace game.scene
{
    /// <summary>
    /// The entity that runs one scene's machine, made from the scene data Lua gives. previous is
    /// the scene it replaced.
    /// </summary>
    public partial class SceneEntity : ComplexEntity
    {
        public SceneEntity(ISceneData data)
        {
            this.data = data;
            name = data.file;
        }

        public ISceneData data { get; }

        public int placeId => data.placeId;

        public int sceneType => data.sceneType;

        public SceneEntity previous { get; internal set; }

        /// <summary>
        /// Set once the scene has finished loading and plays.
        /// </summary>
        public bool runing { get; set; }

        /// <summary>
        /// The scene's work is done by its machine, which the loader sets on runtimeController.
        /// </summary>
        public override void Initialize()
        {
        }
    }
}
