/*
 * Moves an entity along its path at the speed source's rate, or at the entity's own speed when no
 * source is set. Each tick's travel distance is spent across as many points as it covers, and the
 * entity turns to face its direction of travel on the plane. Instances come from RunnerPool and
 * return to it on Exit.
 */
using game.ai.entity;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.runner
{
    public class MoveRunner_Path3D : MoveRunner_Path
    {
        public static MoveRunner_Path3D Get()
        {
            return RunnerPool<MoveRunner_Path3D>.Get();
        }

        protected override void Calc(double timepass)
        {
            var speed = speedSource != null ? speedSource.Calculate() : entity.speed;
            var dt = (float) timepass;
            var frameOffset = speed * dt;
            var preComputedPosition = entity.localPosition;
            var current = preComputedPosition;
            // Example: speed 4 and a 0.5 delta give 2 units; with 1.5 left to the current point,
            // the entity snaps to that point and carries 0.5 into the next segment.
            while (frameOffset > 0.0f)
            {
                var dis = destiny - current;
                var len = dis.magnitude;
                if (frameOffset < len)
                {
                    // A remaining step with almost no horizontal distance is finished by snapping
                    // to the point instead of moving partway.
                    if (dis.ToVec2().magnitude > 0.01f)
                    {
                        dis = dis.normalized * frameOffset;
                        current += dis;
                        break;
                    }
                }

                if (reachEnd)
                {
                    Arrive();
                    return;
                }

                current = destiny;
                TurnPoint();
                frameOffset -= len;
            }

            look_at(current);
            entity.MoveTo(current);
            // Velocity is this tick's displacement, not divided by the time step.
            entity.velocity = (current - preComputedPosition);
        }

        void look_at(UnityEngine.Vector3 p)
        {
            if (!(this.entity is IRotatable entity2))
            {
                return;
            }

            // Measured from the position before this tick's move; a zero 2D direction leaves the
            // orientation unchanged.
            var dir = (p - this.entity.localPosition).ToVec2();
            if (dir == UnityEngine.Vector2.zero)
            {
                return;
            }

            var orient = dir.CalcOrientV2();
            if (this.entity.navScene != null)
            {
                orient = this.entity.navScene.LocalToWorldOrient(orient);
            }

            entity2.orientation = orient;
        }

        public override void Exit()
        {
            base.Exit();
            RunnerPool<MoveRunner_Path3D>.Release(this);
        }
    }
}
