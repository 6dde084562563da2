/*
 * Base for camera image effects. Subclasses read `material`, which builds a Material from `shader`
 * on first access and caches it until OnDestroy destroys it. OnEnable looks the shader up again by
 * name in play mode and caches the owning Camera as renderCamera.
 */
using UnityEngine;
namespace game.mono.screen
{
	[RequireComponent(typeof(Camera))]
	public abstract class PostFxBase : MonoBehaviour
	{
		public Shader shader;

		private Material _material;

		public Material material
		{
			get { return _material ?? (_material = GenerateMaterial(shader)); }
		}

		protected Camera renderCamera { get; private set; }


		protected virtual void OnEnable()
		{
			if (Application.isPlaying)
				if (shader)
					shader = Shader.Find(shader.name);
			renderCamera = GetComponent<Camera>();
		}

		protected static Material GenerateMaterial(Shader sh)
		{
			if (!sh||!sh.isSupported)
			{
				return null;
			}
			var m = new Material(sh) {hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild};
			if (!m)
			{
				return null;
			}
			return m;
		}

		protected virtual void OnDestroy()
		{
			if(_material)
				DestroyImmediate(_material);
			_material = null;
		}
	}
}
