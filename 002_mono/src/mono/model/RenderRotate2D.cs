/*
 * When an entity wakes, one aux_rotate is attached to it unless it already has one. On every tick,
 * that object maps the entity's orientation to a direction index from 0 to maxDir minus 1 and
 * writes it as an integer animator parameter, whose name is hashed once when the object is
 * attached.
 */
using game.ai.entity;
using pure.stateMachine;
using pure.utils.animation;
using UnityEngine;

namespace mono.model
{
    public class RenderRotate2D : MonoBehaviour, IEntityWatcher
    {
        public string parameter = "displayDir";
        public int maxDir = 8;
        public int offset;

        void IEntityWatcher.OnEntityAwake(IModelEntity entity)
        {
            // This check keeps a second watcher wake-up from attaching a duplicate tick.
            var aux = entity.GetAttach<aux_rotate>();
            if (aux is null)
                entity.Attach(new aux_rotate(AnimatorType.GetHash(parameter), maxDir, offset));
        }

        private class aux_rotate : IAuxInternalTick
        {
            private readonly int _out;
            private readonly int _max;
            private IModelEntity _entity;
            private readonly int _offset;

            public aux_rotate(int pname, int maxdir, int offset)
            {
                _out = pname;
                _max = maxdir;
                _offset = offset;
            }

            public void SetEntity(IEntity entity)
            {
                _entity = entity as IModelEntity;
            }

            public void Enter()
            { }

            public void Exit()
            { }

            public void Tick(double now)
            {
                // Shifting by half a stride centres each sector on its direction; with 8
                // directions, 22.5 to 67.5 degrees gives 1, and 350 degrees gives 0.
                var stride = 360f / _max;
                var half = stride * 0.5f;
                // The offset is added after sectoring: with 8 directions and offset 2, an
                // orientation of 90 gives 2 and then 4.
                var idir = (int) (Mathf.Repeat(_entity.orientation + half, 360) / stride) + _offset;
                // This wraps the index back into 0 to max minus 1, so with 8 directions an index
                // of 9 becomes 1.
                idir = (int) Mathf.Repeat(idir, _max);

                var job = default(AnimatorSetJob);
                job.SetInt(_entity, _out, idir);
            }
        }
    }
}
