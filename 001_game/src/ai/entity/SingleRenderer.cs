using System.Collections.Generic;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// Renderer over one ready model: the entity's animation drives the model's animator and its
	/// shader values reach the model's materials; visibility turns the model's renderers on and off.
	/// By default the model is not the renderer's to clear (set clearObjectAsDisposed for pooled
	/// models).
	/// </summary>
	public class SingleRenderer : RendererCore
	{
		private readonly Animator _animator;
		private readonly List<Renderer> _renderers = new List<Renderer>();
		private readonly List<Material> _materials = new List<Material>();
		private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();
		private readonly ShaderCollection.Collection _sc = new ShaderCollection.Collection();

		public SingleRenderer(GameObject go) : this(go, go ? go.GetComponentInChildren<Animator>() : null)
		{
		}

		public SingleRenderer(GameObject go, Animator animator)
		{
			model = go;
			transform = go ? go.transform : null;
			_animator = animator;
			clearObjectAsDisposed = false;
			if (go)
			{
				go.GetComponentsInChildren(_renderers);
				foreach (var r in _renderers)
				{
					_materials.AddRange(RuntimeObject.GetMaterials(r));
				}
			}

			OnModelChanged();
		}

		public override void GetMaterials(List<Material> to)
		{
			to.AddRange(_materials);
		}

		protected override void OnTick()
		{
			if (entity == null || !model) return;
			if (_animator) _ac.Update(_animator, entity.animCollection.main);
			if (_renderers.Count > 0) _sc.Update(_materials, _renderers, entity.shaderCollection.main);
		}

		protected override void SetRenderEnable(bool val)
		{
			foreach (var r in _renderers)
			{
				if (r) r.enabled = val;
			}
		}
	}
}
