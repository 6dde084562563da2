using pure;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// Auxiliary renderer owned by a buff id that keeps its object on a bone slot's world position;
    /// an empty bone name uses slot key 0.
    /// </summary>
    public class BuffRenderer : AuxRendererBase, IAuxBuff
    {
        private readonly string _boneName;
        private readonly int _bone;

        public long buffId { get; }

        public override string ToString()
        {
            return $"BuffRenderer bone{_boneName}";
        }

        public BuffRenderer(long bid ,string prefab, string b, double due) : base(prefab, due)
        {
            buffId = bid;
            _boneName = b;
            _bone = string.IsNullOrEmpty(b) ? 0 : b.GetHashCode();
        }

        protected override void UpdatePosition(Transform go, double now)
        {
            if (go) go.position = entity.boneCollection.GetSlot(_bone).position;
        }
    }
}
