/*
 * Defines the movement tasks the server-info receiver runs, one per update. Each task holds an
 * entity, a target position and an orientation, moves the entity in Update and sets done when
 * finished. ForceSmooth eases toward the target, FormHard snaps to it repeatedly for a short
 * window, and DeadFall drops the entity from the received position under gravity while it stays
 * dead.
 */
using game.ai.entity;
using game.physic;
using game.manager;
using game.mono.data;
using pure.ticker;
using UnityEngine;

namespace game.ai.client
{
    abstract class TransformTask
    {
        internal IModelEntity entity;
        internal Vector3 position;
        internal float orient;
        internal bool done;

        internal abstract void Update(double now);
    }

    class TransformTask_ForceSmooth : TransformTask
    {
        private Vector3 _velocity;

        internal override void Update(double now)
        {
            entity.orientation = orient;
            var curr = entity.position;
            var smooth = GameTicker.moveSmooth;
            var maxSpeed = GameTicker.moveMaxSpeed;

            // Eases with Unity's frame deltaTime and the GameTicker smoothing settings. The task
            // ends within about 0.032 units (squared 0.001) of the target.
            var npos = Vector3.SmoothDamp(curr, position, ref _velocity, smooth, maxSpeed, Time.deltaTime);

            this.entity.MoveTo(npos);
            if ((npos - position).sqrMagnitude < 0.001f)
            {
                this.done = true;
            }
        }
    }

    class TransformTask_FormHard : TransformTask
    {
        internal int frame;

        internal override void Update(double now)
        {
            // frame is incremented before the compare, so calls 1 to 9 snap (and move the camera
            // if the entity is followed) and the tenth call sets done.
            if (++this.frame < 10)
            {
                this.entity.MoveTo(position);
                this.entity.orientation = orient;
                if (entity == SceneCenter.followTarget)
                {
                    SceneCenter.camCtrl.MoveTo(position);
                }
            }
            else
            {
                done = true;
            }
        }
    }

    class TransformTask_DeadFall : TransformTask
    {
        internal double fallTime;

        internal override void Update(double now)
        {
            // Leaving the Dead mode ends the fall at once, without moving the entity.
            if (entity.mode != ActionMode.Dead)
            {
                done = true;
                return;
            }

            // Drop is one half times g times t squared. One second after the fall starts h is 4.9,
            // so a start height of 10 gives y = 5.1; y reaches 0 after about 1.43 seconds.
            var p = (float)(now - fallTime);

            //s = 1/2 * g * p^2
            var h = 9.8f * p * p * 0.5f;

            var position = this.position;
            position.y -= h;
            // World height 0 is the floor: y is clamped there and the task finishes.
            if (position.y <= 0)
            {
                position.y = 0;
                done = true;
            }

            this.entity.MoveTo(position);
        }
    }
}
