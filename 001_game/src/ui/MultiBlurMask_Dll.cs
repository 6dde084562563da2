/*
 * Builds a mask texture for an Image by rendering a chosen subset of meshes with a hidden
 * orthographic camera, optionally blurring it, and giving it to the Image's material as _Mask.
 * OnEnable lazily creates the materials, the camera, one render object per filter and the render
 * texture, then calls Blit. The seed bit mask picks which render objects are visible, and a new
 * seed re-renders. ModifyMesh writes unit-square coordinates into uv1 of the Image quad so the
 * shader can spread the mask across it. OnDisable drops the render texture and OnDestroy tears
 * down what was created here.
 */
using System;
using pure.assetdb;
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace game.ui
{
	public abstract class MultiBlurMask_Dll : UIBehaviour, IMeshModifier, IValueField<long>
	{
		/// <summary>
		/// The blur material is created only when this and blurOffset are above zero and blurShader
		/// is set; Blur then runs this many passes plus one.
		/// </summary>
		public int 					blurInteration;
		public float 				blurOffset = 0.1f;
		/// <summary>
		/// Render texture size as a fraction of the sprite rect; e.g. a 512x256 sprite at 0.5 gives
		/// 256x128.
		/// </summary>
		public float 				textureRatio = 0.5f;
		[SerializeField]
		long 						_seed = 4;
		public Shader 				renderShader;
		public Shader 				blurShader;
		public Shader 				maskShader;
		bool 						_isDirty;
		public ImageMeshFilter_Dll[] 	filters;
		RenderTexture 				_renderTexture;
		Image 						_image;
		Camera 						_camera;
		GameObject[] 				_children;
		float 						_texWidth;
		float 						_texHeight;
		Material 					_material;
		Material					_maskMaterial;
		Material 					_blurMaterial;

		#region MenberProperty

		public long seed
		{
			get => _seed;
			set
			{
				// A repeated value does nothing; a new one marks dirty and re-renders at once if
				// active.
				if (_seed != value)
				{
					_seed = value;
					_isDirty = true;
					Blit();
				}
			}
		}

		#endregion

		#region MonoBehaviour

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!_image)
				_image = GetComponent<Image>();
			if (!_material)
			{
				_material = new Material(renderShader){name = PROGRAM};
				_image.material = _material;
			}
			if (!_maskMaterial)
				_maskMaterial = new Material(maskShader){name = MASK};
			if (!_blurMaterial)
			{
				if (blurShader && blurInteration > 0 && blurOffset > 0)
				{
					_blurMaterial = new Material(blurShader){name = BLUR};
					_blurMaterial.SetFloat("_Offset", blurOffset);
				}
			}
			var spr = _image.sprite;
			if (spr)
			{
				var rect = spr.rect;
				_texWidth = rect.width * textureRatio;
				_texHeight = rect.height * textureRatio;
				_material.SetTexture("_MainTex", spr.texture);
				//ETC1
				_material.DisableKeyword("MASK_ETC1");
				// Sprites with a split alpha texture take the SPRITE_ETC1 path with _AlphaTex set;
				// others clear both.
				if (spr.associatedAlphaSplitTexture)
				{
					_material.SetTexture("_AlphaTex", spr.associatedAlphaSplitTexture);
					_material.EnableKeyword("SPRITE_ETC1");
				}
				else
				{
					_material.SetTexture("_AlphaTex", null);
					_material.DisableKeyword("SPRITE_ETC1");
				}
			}
			else
			{
				_material.DisableKeyword("SPRITE_ETC1");
				_material.SetTexture("_MainTex", null);
				_material.SetTexture("_AlphaTex", null);
			}

			if (!_container)
			{
				_container = new GameObject(CONTAINER){hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild};
			}
			if (!_camera)
			{
				var go = new GameObject
				{
					hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild,
					name = CAMERA,
				};
				// The camera sits half a unit in front of the container origin, looking along +z
				// at the render objects.
				go.transform.position = Vector3.back * .5f;
				go.transform.eulerAngles = Vector3.zero;
				_camera = go.AddComponent<Camera>();
				_camera.orthographic = true;
				// Kept disabled so it draws only when Blit calls Render.
				_camera.enabled = false;
				// int.MinValue has only bit 31 set, so the camera sees layer 31 alone, where the
				// render objects are placed.
				_camera.cullingMask = int.MinValue; //只显示mask层
				_camera.clearFlags = CameraClearFlags.Color;
				_camera.backgroundColor = Color.clear;
				_camera.transform.SetParent(_container.transform, false);
			}
			if (_children == null)
			{
				// Built only while _children is null, which lasts until OnDestroy; child i matches
				// seed bit i.
				_children = new GameObject[filters.Length];
				if (filters.Length > 0)
				{
					for (var i = 0; i < filters.Length; i++)
					{
						var filter = filters[i];
						var im = filter.mesh;
						var ro = new GameObject("__" + im.name + "__RenderGO_"){hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild};
						ro.AddComponent<MeshFilter>().sharedMesh = im.mesh;
						ro.AddComponent<MeshRenderer>().material = _maskMaterial;
						var srcPos = filter.transform.position;
						// The filter's world position is turned into this component's local space
						// and reused as the local position under the container, reproducing the
						// layout around the camera.
						srcPos = transform.worldToLocalMatrix.MultiplyPoint(srcPos);
						ro.transform.SetParent(_container.transform, false);
						ro.transform.localPosition = srcPos;
						ro.layer = 31; //最后一层图层
						_children[i] = ro;
					}
				}
			}
			if (!_renderTexture)
			{
				_renderTexture = new RenderTexture((int)_texWidth, (int)_texHeight, 0);
				_material.SetTexture("_Mask", _renderTexture);
				_camera.targetTexture = _renderTexture;
				// A new texture is empty, so it is marked dirty to make the Blit below render.
				_isDirty = true;
			}
			_container.SetActive(true);
			Blit();
		}

		void Blit()
		{
			if (!_camera || !_isDirty || !isActiveAndEnabled)
				return;
			_isDirty = false;
			for (var i = 0; i < _children.Length; i++)
			{
				var go = _children[i];
				// Tests bit i of the seed; e.g. seed 5 shows children 0 and 2.
				var active = (1 << i & _seed) != 0;
				if (active != go.activeSelf)
					go.SetActive(active);
			}
			var m = Matrix4x4.identity;
			// Scales local x so that plus or minus half the sprite width maps to clip space edges;
			// e.g. texWidth 256 at ratio 0.5 gives 1/256, so 512 units fill the texture.
			m.m00 = 2/_texWidth * textureRatio;
			m.m11 = 2/_texHeight * textureRatio;
			_camera.projectionMatrix = m;
			_camera.enabled = true;
			_camera.Render();
			_camera.enabled = false;
			Blur();
			check_texcorrds1();
		}

		void check_texcorrds1()
		{

			// Only in the editor outside play mode and scene debugging is the canvas checked for
			// the TexCoord1 channel that uv1 needs.
			if (!Application.isPlaying && !AssetUtils.isSceneDebuging)
			{
				if (!_canvas)
				{
					_canvas = GetComponentInParent<Canvas>();
				}
				if (_canvas && (_canvas.additionalShaderChannels & AdditionalCanvasShaderChannels.TexCoord1) == 0)
				{
					Debug.LogError($"{name} 的 Canvas {_canvas.name} 不支持 Texcorrd1");
				}
			}

		}

		/// <summary>
		/// Copies the mask into a temporary and runs blurInteration + 1 passes, each at half the
		/// previous size, then stretches the result back; e.g. 256x128 with 2 iterations goes
		/// 128x64, 64x32, 32x16. Each temporary is released once replaced.
		/// </summary>
		void Blur()
		{
			if (_blurMaterial)
			{
				//高斯模糊
				var w = (int)_texWidth;
				var h = (int)_texHeight;
				var source = RenderTexture.GetTemporary(w, h);
				Graphics.Blit(_renderTexture, source);
				for (var i = 0; i <= blurInteration; i++)
				{
					var tmp = RenderTexture.GetTemporary(source.width/2, source.height/2);
					Graphics.Blit(source, tmp, _blurMaterial);
					RenderTexture.ReleaseTemporary(source);
					source = tmp;
				}
				Graphics.Blit(source, _renderTexture);
				RenderTexture.ReleaseTemporary(source);
			}
		}

		public void ModifyMesh(Mesh mesh)
		{
			using var vh = new VertexHelper(mesh);
			ModifyMesh(vh);
		}

		public void ModifyMesh(VertexHelper verts)
		{
			var vertCount = verts.currentVertCount;
			// Only a four-vertex quad is handled; any other count is logged and left unchanged.
			if (vertCount != 4)
			{
				Debug.LogError($"Modify Mesh Error: vercount={vertCount}");
				return;
			}
			// uv1 spans the unit square over the quad, so the mask covers the whole image whatever
			// its main UVs are.
			var uvs = new []
			{
				new Vector2(0f, 0f),
				new Vector2(0f, 1f),
				new Vector2(1f, 1f),
				new Vector2(1f, 0f)
			};
			var vert = default(UIVertex);
			for (var i = 0; i < 4; i++)
			{
				verts.PopulateUIVertex(ref vert, i);
				vert.uv1 = uvs[i];
				verts.SetUIVertex(vert, i);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_container)
				_container.SetActive(false);
			if (_renderTexture)
			{
				// OnEnable builds a new texture and marks it dirty, so the mask is redrawn when
				// enabled again.
				Destroy(_renderTexture);
				_renderTexture = null;
			}
		}

		protected override void OnDestroy()
		{
			// The camera and render objects are parented to the container and go with it, so only
			// their references are cleared.
			GameObjectUtils.DestroyImmediate(_container);
			_camera = null;
			_children = null;
			if (_renderTexture)
			{
				Destroy(_renderTexture);
				_renderTexture = null;
			}
			if (_maskMaterial)
				Destroy(_maskMaterial);
			if (_material)
				Destroy(_material);
			if (_blurMaterial)
			{
				Destroy(_blurMaterial);
			}
		}

		#endregion

		#region MemberMethods

		void IValueField<long>.SetValue(long val)
		{
			// Goes through the property so a changed value re-renders.
			seed = val;
		}

		long IValueField<long>.GetValue()
		{
			return _seed;
		}

		#endregion

		#region Editor


		/// <summary>
		/// Names given to the created materials and hidden objects.
		/// </summary>
		const string PROGRAM = "__MULTI_MASK_BLEND__";
		const string CONTAINER = "__MULTI_BLUR_MASK_CONTAINER__";
		const string CAMERA = "__MULTI_BLUR_MASK_BLIT_CAMERA__";
		const string MASK = "__MULTI_MASK_MASK__";
		const string BLUR = "__MULTI_MASK_BLUR__";


		GameObject 	_container;
		Canvas _canvas;


		#endregion

	}
}
