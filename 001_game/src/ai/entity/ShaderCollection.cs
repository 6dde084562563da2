using System.Collections.Generic;
using pure.utils.material;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// The shader state of one entity: the main collection of shader values the jobs set, which
	/// every child renderer copies to its own materials through its own Collection, and the
	/// visibility and mask of each bone (child renderer, keyed by its name hash).
	/// </summary>
	public class ShaderCollection
	{
		public readonly Collection main = new Collection();
		private readonly Dictionary<int, bool> _visible = new Dictionary<int, bool>();
		private readonly Dictionary<int, RenderMask> _masks = new Dictionary<int, RenderMask>();

		/// <summary>
		/// Whether masks hide this entity at all; NPC data may turn it off.
		/// </summary>
		public bool maskable { get; set; } = true;

		/// <summary>
		/// Mask of the whole entity; a bone is also masked by its own mask.
		/// </summary>
		public RenderMask mask { get; set; }

		public void SetVisible(int bone, bool val)
		{
			_visible[bone] = val;
		}

		/// <summary>
		/// Bones never set are visible.
		/// </summary>
		public bool GetVisible(int bone)
		{
			return !_visible.TryGetValue(bone, out var v) || v;
		}

		public void SetMask(int bone, RenderMask val)
		{
			_masks[bone] = val;
		}

		/// <summary>
		/// False when the entity is maskable and either it or the bone is masked.
		/// </summary>
		public bool GetMaskVisible(int bone)
		{
			if (!maskable) return true;
			_masks.TryGetValue(bone, out var m);
			return ((mask | m) & RenderMask.Masked) == 0;
		}

		/// <summary>
		/// Shader floats, colours and keywords by property id, and the occlusion pass. The main
		/// collection counts a frame on each change; a renderer's own collection remembers what it
		/// has applied and, when the frames differ, applies only what changed.
		/// </summary>
		public class Collection
		{
			public int frame;
			private bool _occlusion = true;
			private bool _occlusionSet;
			private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
			private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
			private readonly Dictionary<int, bool> _keys = new Dictionary<int, bool>();

			public bool occlusion
			{
				get => _occlusion;
				set
				{
					if (_occlusion == value) return;
					_occlusion = value;
					frame++;
				}
			}

			public void SetFloat(int property, float val)
			{
				if (_floats.TryGetValue(property, out var v) && Mathf.Abs(v - val) < 0.00001f) return;
				_floats[property] = val;
				frame++;
			}

			public void SetColor(int property, Color val)
			{
				if (_colors.TryGetValue(property, out var v) && v == val) return;
				_colors[property] = val;
				frame++;
			}

			public void SetKeyword(int key, bool val)
			{
				if (_keys.TryGetValue(key, out var v) && v == val) return;
				_keys[key] = val;
				frame++;
			}

			private static readonly Renderer[] h_help = new Renderer[1];

			public void Update(IList<Material> materials, Renderer renderer, Collection standard)
			{
				h_help[0] = renderer;
				Update(materials, h_help, standard);
				h_help[0] = null;
			}

			/// <summary>
			/// The render queue travels as a float property and goes to the materials; other floats
			/// and colours go to the renderers' property blocks, keywords to the materials.
			/// </summary>
			public void Update(IList<Material> materials, IList<Renderer> renderers, Collection standard)
			{
				if (standard == null || frame == standard.frame) return;
				frame = standard.frame;
				foreach (var kv in standard._floats)
				{
					if (_floats.TryGetValue(kv.Key, out var v) && v == kv.Value) continue;
					_floats[kv.Key] = kv.Value;
					if (kv.Key == ShaderProperty.RenderQueue)
						materials.SetRenderQueue((int) kv.Value);
					else
						renderers.SetFloat(kv.Key, kv.Value);
				}

				foreach (var kv in standard._colors)
				{
					if (_colors.TryGetValue(kv.Key, out var v) && v == kv.Value) continue;
					_colors[kv.Key] = kv.Value;
					renderers.SetColor(kv.Key, kv.Value);
				}

				foreach (var kv in standard._keys)
				{
					if (_keys.TryGetValue(kv.Key, out var v) && v == kv.Value) continue;
					_keys[kv.Key] = kv.Value;
					materials.EnableKey(kv.Key, kv.Value);
				}

				if (!_occlusionSet || _occlusion != standard._occlusion)
				{
					_occlusionSet = true;
					_occlusion = standard._occlusion;
					MaterialUtils.SetOcclusion(materials, _occlusion);
				}
			}

			/// <summary>
			/// Forgets what was applied, so the next Update applies everything to a new model.
			/// </summary>
			public void Reset()
			{
				_floats.Clear();
				_colors.Clear();
				_keys.Clear();
				_occlusionSet = false;
				frame = -1;
			}
		}
	}
}
