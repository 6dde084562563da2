using UnityEngine;

namespace pure.scene.asset
{
	/// <summary>
	/// Moves a model after a moving point, as a pursuing child does: it speeds up toward the point
	/// up to MAX_SPEED, slows down inside SLOW_RADIUS, and turns toward the given orientation.
	/// </summary>
	public class SteeringSeek
	{
		private const float MAX_SPEED = 8f;
		private const float SLOW_RADIUS = 1f;
		private const float TURN_SPEED = 360f;

		private readonly Transform _transform;
		private Vector3 _target;
		private float _orient;
		private double _time = -1;

		public SteeringSeek(GameObject model)
		{
			_transform = model ? model.transform : null;
		}

		public void Start(Vector3 position)
		{
			_target = position;
			_time = -1;
			if (_transform) _transform.position = position;
		}

		public void SetTarget(Vector3 position, float orient)
		{
			_target = position;
			_orient = orient;
		}

		public void Tick(double now)
		{
			var dt = _time < 0 ? 0f : (float) (now - _time);
			_time = now;
			if (!_transform || dt <= 0) return;
			var pos = _transform.position;
			var delta = _target - pos;
			var distance = delta.magnitude;
			if (distance > 0.0001f)
			{
				var speed = MAX_SPEED * Mathf.Min(1f, distance / SLOW_RADIUS);
				var step = Mathf.Min(distance, speed * dt);
				_transform.position = pos + delta / distance * step;
			}

			// Turns the shorter way round, at most TURN_SPEED degrees a second.
			var yaw = _transform.eulerAngles.y;
			var diff = Mathf.Repeat(_orient - yaw + 180f, 360f) - 180f;
			var turn = TURN_SPEED * dt;
			_transform.rotation = Quaternion.Euler(0, yaw + Mathf.Clamp(diff, -turn, turn), 0);
		}
	}
}
