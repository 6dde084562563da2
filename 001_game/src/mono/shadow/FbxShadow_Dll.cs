#region Using

using game.manager;
using pure.assetdb;
using pure.utils.animation;
using pure.utils.memory;
using UnityEngine;

#endregion

namespace game.mono.shadow {
  /// <summary>
  /// Holds only settings; this class has no behaviour of its own.
  /// </summary>
  public abstract class FbxShadow_Dll : MonoBehaviour {

    #region Public Types

    public enum ShaderMode {
      /// f11 plane shader
      Plane,
      /// f12 manual projection
      Projection,
    }

    #endregion

    // plane prefab
    public GameObject planePrefab;
    // shader Mode
    [SerializeField] private ShaderMode _shadowMode = ShaderMode.Plane;
    // projection plane scale
    private float _planeScale = 1.2f;
    public ShaderMode shaderMode {
      get { return _shadowMode; }
      set { _shadowMode = value; }
    }

    /// <summary>
    /// _planeScale is private and not serialized, so it keeps 1.2 unless code sets it through this
    /// property.
    /// </summary>
    public float planeScale {
      get { return _planeScale; }
      set { _planeScale = value; }
    }

  } // class FbxShadow_Dll
} // namespace game.mono.shadow
