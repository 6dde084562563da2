using game.manager;
using game.mono.data;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// Tests one step of a flying bullet, from from to to with the bullet's radius, against the
	/// light shields of the bullet host's enemies; a shield stops a bullet that comes at it from
	/// the front.
	/// </summary>
	public struct ShieldHitTestJob
	{
		/// <summary>
		/// How far around the step the area query reaches for shield positions.
		/// </summary>
		private const float REACH = 5f;

		private readonly IModelEntity _host;
		private readonly Vector3 _from;
		private readonly Vector3 _to;
		private readonly float _radius;

		public ShieldHitTestJob(IModelEntity host, Vector3 from, Vector3 to, float radius)
		{
			_host = host;
			_from = from;
			_to = to;
			_radius = radius;
		}

		public bool HitTest()
		{
			var aoi = SceneCenter.aoi;
			if (aoi == null) return false;
			var delta = _to - _from;
			var segment = new ShapeSegment
			{
				position = _from,
				forward = delta,
				thickness = _radius * 2,
				length = delta.magnitude
			};
			var margin = _radius + REACH;
			// The area is on the ground plane (x, z), as the AOI keeps it.
			var minX = Mathf.Min(_from.x, _to.x) - margin;
			var minZ = Mathf.Min(_from.z, _to.z) - margin;
			var maxX = Mathf.Max(_from.x, _to.x) + margin;
			var maxZ = Mathf.Max(_from.z, _to.z) + margin;
			using var pooled = new RecycleListVO<ILightShield>();
			var list = pooled.list;
			aoi.GetObjectInArea(new Rect(minX, minZ, maxX - minX, maxZ - minZ), list);
			foreach (var shield in list)
			{
				var owner = shield.host;
				if (owner == null || owner == _host || shield.mode == ActionMode.Dead) continue;
				if (_host != null && (_host.GetRelationTo(owner) & Relation.Enemy) == 0) continue;
				if (shield.GetShape().Hit(segment)) return true;
			}

			return false;
		}
	}
}
