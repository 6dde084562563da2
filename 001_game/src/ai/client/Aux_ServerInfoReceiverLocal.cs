/*
 * Applies server-sent transform messages to a local model entity. Enter registers this object as
 * the entity operation's receiver. Each Recv creates or reuses one TransformTask subclass in _task
 * and sets its targets, and Tick updates that task until it reports done. Only one task is kept,
 * so a message of another kind replaces the running task. forceMoving is true while any task
 * remains.
 */
using pure.stateMachine;
using pure.ticker;

namespace game.ai.client
{
    public class Aux_ServerInfoReceiverLocal : IAuxServerReceiver, IAuxInternalTick
    {
        private game.ai.entity.IModelEntity _entity;

        private TransformTask _task;

        public void Recv(Action_Transform info)
        {
            Action_TransformMode action_TransformMode = (Action_TransformMode)info.mode;
            // ForceHard builds a hard-snap task, ForceSmooth builds a smoothing task, None does
            // nothing, and any other mode throws.
            if (action_TransformMode != Action_TransformMode.ForceHard)
            {
                if (action_TransformMode != Action_TransformMode.ForceSmooth)
                {
                    if (action_TransformMode != Action_TransformMode.None)
                    {
                        throw new System.ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    TransformTask_ForceSmooth transformTask_ForceSmooth = _task as TransformTask_ForceSmooth;
                    // Reusing a task of the same kind keeps its SmoothDamp velocity, so a new
                    // message only moves the target.
                    if (transformTask_ForceSmooth == null)
                    {
                        TransformTask_ForceSmooth transformTask_ForceSmooth2 = new TransformTask_ForceSmooth { entity = _entity };
                        transformTask_ForceSmooth = transformTask_ForceSmooth2;
                        _task = transformTask_ForceSmooth2;
                    }
                    transformTask_ForceSmooth.position = info.position;
                    transformTask_ForceSmooth.orient = info.rotate.y;
                }
                return;
            }

            TransformTask_FormHard transformTask_FormHard = _task as TransformTask_FormHard;
            if (transformTask_FormHard == null)
            {
                TransformTask_FormHard transformTask_FormHard2 = new TransformTask_FormHard { entity = _entity };
                transformTask_FormHard = transformTask_FormHard2;
                _task = transformTask_FormHard2;
            }
            transformTask_FormHard.position = info.position;
            transformTask_FormHard.orient = info.rotate.y;
            // Resetting frame restarts the snap window, so each hard message gets its full nine
            // snapping updates.
            transformTask_FormHard.frame = 0;
        }

        void IAuxServerReceiver.Recv(Action_DeadFall info)
        {
            TransformTask_DeadFall transformTask_DeadFall = _task as TransformTask_DeadFall;
            if (transformTask_DeadFall == null)
            {
                TransformTask_DeadFall transformTask_DeadFall2 = new TransformTask_DeadFall { entity = _entity };
                transformTask_DeadFall = transformTask_DeadFall2;
                _task = transformTask_DeadFall2;
            }
            transformTask_DeadFall.position = info.position;
            // The fall is timed from the entity time at receipt and measured against the now that
            // Tick passes to Update.
            transformTask_DeadFall.fallTime = _entity.time.time;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = (game.ai.entity.IModelEntity)entity;
        }

        void IAuxiliary.Enter()
        {
            _entity.operation.receiver = this;
        }

        void IAuxiliary.Exit()
        {
        }

        void ITicker.Tick(double now)
        {
            if (_task != null)
            {
                _task.Update(now);
                if (_task.done)
                {
                    // Clearing the finished task makes forceMoving false again.
                    _task = null;
                }
            }
        }

        bool IAuxServerReceiver.forceMoving
        {
            get
            {
                return _task != null;
            }
        }
    }
}
