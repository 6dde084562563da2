/*
 * Applies server transform updates to an entity. Plain updates store a target position that Tick
 * eases toward with SmoothDamp, while forced moves and dead falls go to a transform task that runs
 * until it is done. While a task exists, forceMoving is true and the plain target is not applied.
 * Enter clears the physics status and registers this object as the entity's receiver.
 */
using System;
using game.ai.entity;
using game.physic;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;

namespace game.ai.client
{
	public class Aux_ServerInfoReceiver : IAuxServerReceiver, IAuxInternalTick
	{
		private long _frame;
		private Vector3 _position;
		private float _orientation;
		private Vector3 _velocity;
		private TransformTask _task;
		private IModelEntity _entity;

		bool IAuxServerReceiver.forceMoving => _task != null;

		void IAuxServerReceiver.Recv(Action_Transform info)
		{
			// Only the y rotation is used as orientation. A mode that needs a different task type
			// replaces the current task, while the same type is updated in place.
			switch ((Action_TransformMode)info.mode)
			{
				case Action_TransformMode.None:
					_frame = info.frame;
					_position = info.position;
					_orientation = info.rotate.y;
					break;
				case Action_TransformMode.ForceSmooth:
					TransformTask_ForceSmooth smooth = _task as TransformTask_ForceSmooth;
					if (smooth == null)
					{
						_task = smooth = new TransformTask_ForceSmooth { entity = _entity };
					}

					smooth.position = info.position;
					smooth.orient = info.rotate.y;

					break;
				case Action_TransformMode.ForceHard:
					TransformTask_FormHard task = _task as TransformTask_FormHard;
					if (task == null)
					{
						_task = task = new TransformTask_FormHard { entity = _entity };
					}

					task.position = info.position;
					task.orient = info.rotate.y;
					task.frame = 0;
					break;

				default:
					// Unknown modes throw.
					throw new ArgumentOutOfRangeException();
			}
		}

		void IAuxServerReceiver.Recv(Action_DeadFall info)
		{
			TransformTask_DeadFall task = _task as TransformTask_DeadFall;
			if (task == null)
			{
				_task = task = new TransformTask_DeadFall { entity = _entity };
			}

			task.position = info.position;
			task.fallTime = _entity.time.time;
		}

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity)entity;
		}

		void IAuxiliary.Enter()
		{
			_entity.physicStatus = 0;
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
					_task = null;
				}
			}
			else if (_position != Vector3.zero && _position.x > 0 && _position.z > 0 && _frame > 0)
			{
				Vector3 pos = _entity.position;
				float smooth = GameTicker.moveSmooth;
				float maxSpeed = GameTicker.moveMaxSpeed;
				var place = Vector3.SmoothDamp(pos, _position, ref _velocity, smooth, maxSpeed, Time.deltaTime);
				_entity.MoveTo(place);
				_entity.orientation = _orientation;
			}
		}
	}
}
