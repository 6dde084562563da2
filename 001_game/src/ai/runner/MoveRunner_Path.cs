/*
 * Base for runners that move an entity along a list of points. Preset supplies the points, start
 * time and first index, Set supplies the entity and an optional speed source, and Enter must
 * follow both. Enter saves the entity's physics status, turns geometry off for the walk, and
 * either arrives at once or takes the first segment through TurnPoint. Tick turns elapsed time
 * into a delta for the subclass's Calc, which calls TurnPoint and Arrive as it passes points, and
 * Exit restores the saved physics status.
 */
using game.ai.entity;
using game.physic;
using pure.database.tree;
using pure.physic;
using pure.ticker;
using UnityEngine;

namespace game.ai.runner
{
    public abstract class MoveRunner_Path : IRunner, ITicker
    {
        public bool updateAnim;
        public bool blockAtEnd;

        protected Vector3 start { get; private set; }
        protected Vector3 destiny { get; private set; }
        protected Vector3[] path;
        protected CompStatus status;
        protected int currIndex;
        protected float totalPass;
        protected float segmentLength { get; private set; }
        protected double prevtime;
        protected IMovable entity;
        protected ISpeedSource speedSource;
        private bool _pause;

        private PhysicStatus _status;

        /// <summary>
        /// Subclasses can return false to keep Arrive from snapping the entity onto the final
        /// point.
        /// </summary>
        protected virtual bool moveToDestinty => true;

        protected abstract void Calc(double delta);

        /// <summary>
        /// True once every point has been taken as a segment target, since TurnPoint increments
        /// currIndex as it reads.
        /// </summary>
        protected bool reachEnd => currIndex >= path.Length;
        public bool Done => status == CompStatus.COMPLETE;

        public void Set(IMovable val)
        {
            Set(val, null);
        }

        public void Set(IMovable val, ISpeedSource speed)
        {
            entity = val;
            speedSource = speed;
        }

        public void Preset(Vector3[] val, double time, int index = 0)
        {
            path = val;
            prevtime = time;
            currIndex = index;
        }

        public virtual void Enter()
        {
            _pause = false;
            status = CompStatus.RUNING;

            _status = entity.physicStatus;
            var noGeometry = _status;
            noGeometry.useGeometry = false;
            entity.physicStatus = noGeometry;

            // When Preset starts at or past the end, the entity arrives at the last point
            // immediately and no segment is taken.
            if (reachEnd)
            {
                var arr = path[path.Length - 1];
                destiny = arr;
                Arrive();
            }
            else
            {
                TurnPoint();
            }

            SetRunAnimation(status != CompStatus.COMPLETE);
        }

        public void Tick(double now)
        {
            if (_pause)
            {
                return;
            }

            if (path == null)
            {
                return;
            }

            if (status != CompStatus.RUNING)
            {
                return;
            }

            // -1 marks an unknown previous time, so the first tick after Resume sees a delta of
            // zero instead of the time spent paused.
            if (prevtime.Equals(-1.0d))
            {
                prevtime = now;
            }

            Calc(now - prevtime);

            prevtime = now;
        }

        public virtual void Pause()
        {
            _pause = true;
        }

        public virtual void Resume()
        {
            prevtime = -1.0d;
            _pause = false;
        }

        protected void TurnPoint()
        {
            // Points equal to the entity's current position are skipped, so a zero-length segment
            // is never taken; if only such points remain, the entity arrives.
            do
            {
                if (reachEnd)
                {
                    Arrive();
                    return;
                }

                start = entity.localPosition;
                var next = path[currIndex++];
                var val = start - next;
                // segmentLength and totalPass describe the current segment for subclasses; this
                // class only resets them.
                segmentLength = val.magnitude;
                destiny = next;
                totalPass = 0.0f;
            } while (destiny == start);
        }

        protected virtual void Arrive()
        {
            if (moveToDestinty)
            {
                entity.MoveTo(destiny);
                entity.velocity = Vector3.zero;
            }

            SetRunAnimation(false);
            status = CompStatus.COMPLETE;
        }

        protected void SetRunAnimation(bool val)
        {
            if (!updateAnim)
            {
                return;
            }

            // Only model entities have an animator to update; other movers are left alone.
            if (entity is IModelEntity mEntity)
            {
                new AnimatorSetJob().SetBool(mEntity, pure.utils.animation.AnimatorType.IsRunning, val);
            }
        }

        public virtual void Exit()
        {
            if (entity != null)
            {
                // Restores the physics status saved in Enter, which turns geometry back on if it
                // was on before.
                entity.physicStatus = _status;
            }

            entity = null;
            path = null;
            currIndex = 0;
            status = CompStatus.COMPLETE;
        }
    }
}
