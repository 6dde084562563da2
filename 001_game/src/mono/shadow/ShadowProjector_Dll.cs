/*
 * Renders the shadowSource layers from this object's camera into a screen-sized texture, and the
 * Projector on the same object casts that texture onto the shadowCast layers. Before each render
 * of that camera, a boundSize box placed distanceToCamera ahead of mainCamera is fitted: the
 * camera moves to the box centre, its orthographic frustum is sized to enclose the box, and the
 * projector copies that frustum. Components are set up by ensure_shadow, the texture is built
 * lazily and destroyed on disable.
 */
#region Using

using game.manager;
using pure.refactor;
using pure.utils.memory;
using UnityEngine;

#endregion

namespace game.mono.shadow {
  [RequireComponent(typeof(Projector), typeof(Camera))]
  public abstract class ShadowProjector_Dll : MonoBehaviour {

    #region Public Fields9

    public bool rendering = true;
    public float maxFarplane = 10;
    public float distanceToCamera = 10;
    /// camera
    [Label("场景相机")] public Camera mainCamera;
    /// boundery
    [Label("阴影采集范围")] public Vector3 boundSize = new Vector3(25, 8, 25);
    /// material
    [Label("阴影材质球")] public Material material;
    /// Shadow source layer
    [Label("阴影源")][LayerType] public int shadowSource = (1 << 15) | (1 << 16);
    /// shadow cast
    [Label("投射层")] [LayerType] public int shadowCast = (1 << 8);
    /// Blur factor
    [Label("模糊系数")][Range(0, 3)] public float blur = 1f;
    /// shadow factor
    [Label("阴影深度")][Range(0, 1)] public float factor = 0.5f;

    #endregion

    #region Instance Fields

    [System.NonSerialized] private Camera _camera = null;
    [System.NonSerialized] private RenderTexture _rrt = null;
    [System.NonSerialized] private Projector _projector = null;
    [System.NonSerialized] private Material _mat = null;
    /// <summary>
    /// Scratch storage for the eight box corners in shadow-camera space, reused every frame.
    /// </summary>
    private Vector3[] _vs = new Vector3[8];

    #endregion

    #region Methods

    private void ensure_shadow()
    {
      // shadow render camera
      if (!_camera) {
        _camera = GetComponent<Camera>();
        _camera.clearFlags = CameraClearFlags.SolidColor;
        _camera.backgroundColor = new Color(0, 0, 0, 0);
        Shader replacementShader = Shader.Find("Pure/Shadow/SimpleRender");
        _camera.SetReplacementShader(replacementShader, "RenderTarget");
        _camera.cullingMask = shadowSource;
      }
      // projector
      if (!_projector) {
        _projector = GetComponent<Projector>();
        _projector.ignoreLayers = int.MaxValue & (~shadowCast);
        if (material) {
          // A copy of the assigned material is used so blur, factor and _ShadowTex set here don't
          // alter the shared asset; OnDestroy destroys the copy.
          _mat = new Material(material);
          _projector.material = _mat;
        }
        var mat = _projector.material;
        if (mat) {
          mat.SetFloat("_BlurWidth", blur);
          mat.SetFloat("_ShadowFactor", factor);
        }
      }
    }

    private void make_rrt()
    {
      // Built once at the current screen size and kept until clear_rrt; a zero-sized screen skips
      // creation and a later OnPreRender retries.
      if (!_rrt) {
        int width = Screen.width;
        int height = Screen.height;
        if (width > 0 && height > 0) {
          _rrt = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
          _rrt.filterMode = FilterMode.Bilinear;
          _rrt.wrapMode = TextureWrapMode.Clamp;
          _camera.targetTexture = _rrt;
          if (_projector.material) _projector.material.SetTexture("_ShadowTex", _rrt);
        }
      }
    }

    private void clear_rrt()
    {
      if (_rrt) {
        _camera.targetTexture = null;
        GameObjectUtils.DestroyImmediate(_rrt);
        _rrt = null;
      }
    }

    private void calc_project_camera()
    {
      if (mainCamera) {
        var pos = Vector3.forward*distanceToCamera;
        var w = mainCamera.transform.localToWorldMatrix;
        pos = w.MultiplyPoint(pos);
        var bounds = default(Bounds);
        bounds = new Bounds(pos, boundSize);
        // The position is recomputed from mainCamera every frame, so the back-off applied in
        // adjust_light never accumulates; the rotation is left as authored.
        _camera.transform.position = pos;
        var v = _camera.transform.worldToLocalMatrix;
        _vs[0] = v.MultiplyPoint(new Vector3(bounds.min.x, bounds.max.y, bounds.min.z));
        _vs[1] = v.MultiplyPoint(new Vector3(bounds.max.x, bounds.max.y, bounds.min.z));
        _vs[2] = v.MultiplyPoint(new Vector3(bounds.max.x, bounds.min.y, bounds.min.z));
        _vs[3] = v.MultiplyPoint(new Vector3(bounds.min.x, bounds.min.y, bounds.min.z));
        _vs[4] = v.MultiplyPoint(new Vector3(bounds.min.x, bounds.max.y, bounds.max.z));
        _vs[5] = v.MultiplyPoint(new Vector3(bounds.max.x, bounds.max.y, bounds.max.z));
        _vs[6] = v.MultiplyPoint(new Vector3(bounds.max.x, bounds.min.y, bounds.max.z));
        _vs[7] = v.MultiplyPoint(new Vector3(bounds.min.x, bounds.min.y, bounds.max.z));
        adjust_light(_camera, _vs);
      }
    }

    private static void adjust_light(Camera light, Vector3[] vs)
    {
      // The box is centred on the camera, so its corners come in opposite pairs: max x and y are
      // the half-widths and n equals -f.
      float x = float.MinValue;
      float y = float.MinValue;
      float f = float.MinValue;
      float n = float.MaxValue;
      for (int i = 0; i < 8; i++) {
        if (vs[i].x > x) x = vs[i].x;
        if (vs[i].y > y) y = vs[i].y;
        if (vs[i].z > f) {
          f = vs[i].z;
        }
        if (vs[i].z < n) {
          n = vs[i].z;
        }
      }
      // Example: an unrotated camera and the default 25x8x25 box give x 12.5, y 4, n -12.5, f
      // 12.5; the camera steps back 12.5, giving far 25, orthographicSize 4 and aspect 3.125.
      if (n < 0) {
        light.transform.position += -light.transform.forward*Mathf.Abs(n);
        f = f - n;
      }
      light.orthographic = true;
      light.aspect = x/y;
      light.orthographicSize = y;
      light.nearClipPlane = 0;
      light.farClipPlane = Mathf.Abs(f);
    }

    #endregion
    #region MonoBehaviour Members

    protected void Awake()
    {
      ensure_shadow();
    }

    protected void OnEnable()
    {
      SceneCenter.shadowProjector = this;
      ensure_shadow();
    }

    protected void OnPreRender()
    {
      // In edit mode the update runs only while rendering is true.
      if (_camera && _projector && (Application.isPlaying || rendering)) {
        make_rrt();
        calc_project_camera();
        copy_project_args();
      }
    }

    protected void OnDestroy()
    {
      if (_mat) {
        GameObjectUtils.DestroyImmediate(_mat);
        _mat = null;
      }
    }

    private void copy_project_args()
    {
      // Matching the projector to the shadow camera's frustum makes the texture cover the volume
      // it was rendered from.
      _projector.aspectRatio = _camera.aspect;
      _projector.orthographicSize = _camera.orthographicSize;
      _projector.nearClipPlane = _camera.nearClipPlane;
      _projector.farClipPlane = _camera.farClipPlane;
    }

    protected void OnDisable()
    {
      // The registration is cleared only if another instance hasn't replaced it.
      if (SceneCenter.shadowProjector == this) {
        SceneCenter.shadowProjector = null;
      }
      clear_rrt();
    }

    protected void OnDrawGizmosSelected()
    {
      if (enabled && mainCamera) {
        Gizmos.color = new Color(1, 1, 0.5f, 0.8f);
        var pos = Vector3.forward*distanceToCamera;
        pos = mainCamera.transform.localToWorldMatrix.MultiplyPoint(pos);
        Gizmos.DrawWireCube(pos, boundSize);
        Gizmos.color = new Color(0.7f, 0.7f, 0.7f, 0.5f);
        Gizmos.matrix = mainCamera.transform.localToWorldMatrix;
        Gizmos.DrawFrustum(mainCamera.transform.position, mainCamera.fieldOfView,
                           mainCamera.farClipPlane, mainCamera.nearClipPlane, mainCamera.aspect);
        Gizmos.matrix = Matrix4x4.identity;
      }
    }
    protected void OnValidate()
    {
      // In play mode only, reapplies the layer mask and the blur and shadow factors after
      // inspector edits.
      if (!Application.isPlaying) {
        return;
      }
      ensure_shadow();
      if (_projector) {
        _projector.ignoreLayers = int.MaxValue & (~shadowCast);
        var mat = _projector.material;
        if (mat) {
          mat.SetFloat("_BlurWidth", blur);
          mat.SetFloat("_ShadowFactor", factor);
        }
      }
    }

    #endregion

  } // class ShadowProjector_Dll
} // namespace game.mono.shadow
