/*
 * Places the pooled prefab instance at a named bone of the entity, shifted by the public offset,
 * on each tick where the base class holds an instance; the two-argument constructor uses
 * double.MaxValue, so it never expires.
 */
using UnityEngine;

using pure.assetdb;
using pure.scene.asset;
using pure.utils.memory;

namespace game.ai.entity
{
    public class AuxRenderer:AuxRendererBase
    {
        private readonly string _bone;
        public Vector3 offset = new Vector3();
        public AuxRenderer(string prefab, string bone):this(prefab,"body",bone,double.MaxValue)
        {

        }

        public AuxRenderer(string prefab, string bone, double end):base(prefab, end)
        {
            _bone = bone;
        }

        public AuxRenderer(string prefab, string body, string bone, double end):base(prefab,end)
        { 
            _bone = bone;
        }

        protected override void UpdatePosition(Transform t, double now)
        {
            if (t)
                t.position = entity.boneCollection.GetSlot(_bone).position + offset;
        }
    }
}
