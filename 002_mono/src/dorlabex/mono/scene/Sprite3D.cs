/*
 * Draws a sprite as a flat quad mesh in the scene. On enable it loads the sprite at the sprite
 * address asynchronously, then assigns a material cloned from the material field and a quad built
 * from the sprite rect. Materials are cached by texture name and meshes by sprite name in static
 * dictionaries shared by all instances. Both caches are destroyed and emptied when EntityManager
 * raises ClearCallback.
 */
using System.Collections;
using System.Collections.Generic;
using pure.assetdb;
using pure.refactor;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.Sprites;

namespace dorlabex.mono.scene
{
	public class Sprite3D : MonoBehaviour
	{
		/// <summary>
		/// Two triangles, 0-2-1 and 0-3-2, over corners 0 bottom-left, 1 bottom-right, 2 top-right
		/// and 3 top-left make up the quad.
		/// </summary>
		private static readonly int[] s_index = {0, 2, 1, 0, 3, 2};

		private static readonly Vector3[] s_normal =
		{
			Vector3.back,
			Vector3.back,
			Vector3.back,
			Vector3.back
		};

		private static readonly Color[] s_colors =
		{
			Color.white,
			Color.white,
			Color.white,
			Color.white
		};

		private static readonly Dictionary<string, Material> s_materials = new Dictionary<string, Material>();
		private static readonly Dictionary<string, Mesh> s_meshs = new Dictionary<string, Mesh>();

		public AssetPtr sprite;
		public Material material;
		public float scale = 0.02f;
		private MeshFilter _filter;
		private MeshRenderer _renderer;

		// ------------------------------------
		static Sprite3D()
		{
			game.manager.EntityManager.ClearCallback += clear;
		}

		// ------------------------------------
		private static void clear()
		{
			foreach (var cachedMaterial in s_materials.Values)
			{
				DestroyImmediate(cachedMaterial);
			}

			foreach (var cachedMesh in s_meshs.Values)
			{
				DestroyImmediate(cachedMesh);
			}

			s_materials.Clear();
			s_meshs.Clear();
		}

		// ------------------------------------
		private static Material make_material(Texture2D main, Texture2D alpha, Material src)
		{
			if (!src)
			{
				return null;
			}

			if (!main)
			{
				return null;
			}

			// A texture name seen before returns the cached material, so src only counts on the
			// first call for that texture.
			if (s_materials.TryGetValue(main.name, out var result))
			{
				return result;
			}

			result = new Material(src)
			{
				name = $"{main.name}_SPRITE_CLONE",
				hideFlags = HideFlags.DontSave
			};

			result.SetTexture(pure.utils.material.ShaderProperty.MainTex, main);
			result.SetTexture(pure.utils.material.ShaderProperty.AlphaTex, alpha);

			// SPRITE_ETC1 is enabled only when the sprite has a separate alpha texture.
			if (alpha)
			{
				result.EnableKeyword("SPRITE_ETC1");
			}
			else
			{
				result.DisableKeyword("SPRITE_ETC1");
			}

			s_materials.Add(main.name, result);

			return result;
		}

		// ------------------------------------
		private static Mesh generator_mesh(Sprite spr, float scale)
		{
			var verts = pure.utils.mathTools.VectorMath.verts;
			Vector2[] uvs;
			var rect = spr.rect;
			// Corners follow the sprite rect times scale: a 100 by 50 pixel sprite at scale 0.02
			// gives a 2 by 1 quad with its origin at the bottom-left corner.
			verts[0] = new Vector3(0, 0, 0) * scale;
			verts[1] = new Vector3(rect.width, 0, 0) * scale;
			verts[2] = new Vector3(rect.width, rect.height, 0) * scale;
			verts[3] = new Vector3(0, rect.height, 0) * scale;

			uvs = pure.utils.mathTools.VectorMath.uvs;
			// The outer UV rect comes as (xMin, yMin, xMax, yMax) and is mapped to the corners in
			// the same order as the vertices.
			var uv = DataUtility.GetOuterUV(spr);
			uvs[0] = new Vector2(uv.x, uv.y);
			uvs[1] = new Vector2(uv.z, uv.y);
			uvs[2] = new Vector2(uv.z, uv.w);
			uvs[3] = new Vector2(uv.x, uv.w);

			var mesh = new Mesh
			{
				name = $"{spr.name}_TEMP_MESH",
				hideFlags = HideFlags.DontSave,
				vertices = verts,
				uv = uvs
			};
			mesh.SetColors(s_colors);
			mesh.normals = s_normal;
			mesh.SetIndices(s_index, MeshTopology.Triangles, 0);

			return mesh;
		}

		// ------------------------------------
		private static Mesh make_mesh(Sprite spr, float s)
		{
			if (!spr)
			{
				return null;
			}

			// Meshes are keyed by sprite name alone, so the scale of the first caller sets the
			// mesh size for every later instance using that sprite.
			if (s_meshs.TryGetValue(spr.name, out var result))
			{
				return result;
			}

			result = generator_mesh(spr, s);
			s_meshs.Add(spr.name, result);

			return result;
		}

		// --- Method --------------------------------

		// ------------------------------------
		public void OnEnable()
		{
			if (!_filter)
			{
				_filter = GetComponent<MeshFilter>();
			}

			if (!_renderer)
			{
				_renderer = GetComponent<MeshRenderer>();
			}

			// A new coroutine starts on every enable and reads the sprite, material and scale
			// fields as they are at that time.
			StartCoroutine(draw());
		}

		// ------------------------------------
		private IEnumerator draw()
		{
			string addr = sprite;
			if (string.IsNullOrEmpty(addr))
			{
				yield break;
			}

			var task = AssetUtils.Load<Sprite>(addr);
			// Polls the load task once per frame until it finishes.
			while (!task.isDone)
			{
				yield return null;
			}

			var spr = task.asset;
			if (!spr)
			{
				yield break;
			}

			// Either value can be null, for example no material when the source material or the
			// texture is missing.
			_renderer.sharedMaterial = make_material(spr.texture, spr.associatedAlphaSplitTexture, material);
			_filter.sharedMesh = make_mesh(spr, scale);
		}
	}
}
