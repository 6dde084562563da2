using System;
using game.mono.mono;
using pure.utils.debug;

namespace game.scene
{
    public partial class SceneEntity
    {
        /// <summary>
        /// The starters that have run on this scene so far.
        /// </summary>
        public SceneStartContent startedContent;

        /// <summary>
        /// Whether the scene steps print what they do.
        /// </summary>
        public bool outputPrint;

        /// <summary>
        /// Gets the SceneEventType ordinals, Loaded = 0.
        /// </summary>
        public Action<int> listener;

        public void Print(string msg)
        {
            if (outputPrint)
            {
                GlobalLogger.Log("[scene " + name + "] " + msg);
            }
        }

        public void Invoke(SceneEventType evt)
        {
            listener?.Invoke((int)evt);
        }
    }
}
