/*
 * entity_ref links a GameObject to its renderer, so the entity can be found from the object.
 * DistanceComprare orders entities by squared distance to pos.
 */
using game.ai.entity;
using UnityEngine;
using pure.database;

namespace game.ai.entity
{
	public class entity_ref : MonoBehaviour, IEntityRetriver
	{
		public RendererCore render;
		IModelEntity IEntityRetriver.entity => render?.entity;
	}

	public class DistanceComprare : ArrayObjectComparer<IModelEntity>
	{
		protected override int CompareUnit(IModelEntity x, IModelEntity y)
		{
			// Ties return 1, so equally distant entities never compare as equal.
			if ((x.position - pos).sqrMagnitude >= (y.position - pos).sqrMagnitude)
			{
				return 1;
			}

			return -1;
		}

		public Vector3 pos;
	}
}
