/*
 * Pins an entity to a Transform, copying its position, its full rotation or its Y orientation each
 * tick according to the adhesion flags. Enter saves the entity's physic status, switches physics
 * off and applies the first tick at once, and Exit restores that status. A missing or destroyed
 * target makes the auxiliary detach itself.
 */
using game.ai.entity;
using game.ai.scenetree;
using pure.physic;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;
// ReSharper disable InconsistentNaming

namespace game.ai.auxliliary
{
    public class Aux_PinBone : IAuxInternalTick
    {
        private IModelEntity _entity;
        private readonly TransformAdhesion _mode;
         private Transform _target;
        private PhysicStatus _cache;

        public Aux_PinBone(Transform target, TransformAdhesion attachMode)
        {
            _target = target;
            _mode = attachMode;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            _cache = _entity.physicStatus;
            _entity.physicStatus = PhysicMode.None;

            if (_target)
            {
                (this as ITicker).Tick(_entity.time.time);
            }
            else
            {
                _entity.Detach(this);
            }
        }

        void ITicker.Tick(double now)
        {
            // Unity's null check also catches a destroyed Transform.
            if (!_target)
            {
                _entity.Detach(this);
                return;
            }

            if ((_mode & TransformAdhesion.Position) != 0)
            {
                _entity.MoveTo(_target.position);
            }

            if ((_mode & TransformAdhesion.Rotate) != 0)
            {
                _entity.rotate = _target.rotation;
            }

            if ((_mode & TransformAdhesion.RotateY) != 0)
            {
                // Only the yaw angle, in degrees, is copied into the entity's orientation.
                _entity.orientation = _target.rotation.eulerAngles.y;
            }
        }

        void IAuxiliary.Exit()
        {
            //清理引用，断开连接
            if (_entity != null)
            {
                _entity.physicStatus = _cache;
                _entity = null;
            }

            _target = null;
        }
    }
}
