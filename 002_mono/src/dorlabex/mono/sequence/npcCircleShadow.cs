/*
 * Entity watcher that, on the first OnEntityAwake only, attaches a CircleShadowRenderer built from
 * the material asset and radius, replacing one already attached. An empty material address or a
 * radius of 0.1 or less attaches nothing. Later calls also do nothing, because _inited is set
 * before these checks.
 */
using System;
using dorlabex.ai.entity;
using game.ai.entity;
using pure.assetdb;
using pure.refactor;
using pure.stateMachine;
using pure.utils.memory;
using UnityEngine;

namespace dorlabex.mono.sequence
{
	public class NpcCircleShadow : MonoBehaviour, IEntityWatcher
	{
		public float radius = 0.5f;
		[NonSerialized] private bool _inited;
		[AssetPtr(typeof(Material))] public AssetPtr material = new AssetPtr();

		// ------------------------------------
		public void OnEntityAwake(IModelEntity entity)
		{
			if (_inited)
			{
				return;
			}

			_inited = true;

			if (string.IsNullOrEmpty(material))
			{
				return;
			}

			if (radius <= 0.1f)
			{
				return;
			}

			var hit = entity.GetAttach<CircleShadowRenderer>();
			if (hit != null)
			{
				entity.Detach(hit);
			}

			entity.Attach(new CircleShadowRenderer(material, radius));
		}
	}
}
