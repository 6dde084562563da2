using System;

namespace game.mono.data
{
    /// <summary>
    /// A move speed for an action mode, the animator speed mode that goes with it, and its weight
    /// when several fit.
    /// </summary>
    [Serializable]
    public struct SpeedData
    {
        public ActionMode mode;
        public float speed;
        public int speedMode;
        public float weight;
    }
}
