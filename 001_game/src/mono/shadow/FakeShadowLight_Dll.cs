/*
 * The most recently enabled instance registers as SceneCenter.pshadow and clears it on disable
 * only if still registered; color is pushed as the global _FakeLightColor on enable and on every
 * inspector edit.
 */
#region Using

using game.manager;
using UnityEngine;

#endregion

namespace game.mono.shadow {
  public abstract class FakeShadowLight_Dll : MonoBehaviour {
    // shadow color
    public Color color = Color.black;
    public float offset = 0.3f;
    protected void OnEnable()
    {
      SceneCenter.pshadow = this;
      Shader.SetGlobalColor("_FakeLightColor", color);
    }

    protected void OnDisable()
    {
      if (SceneCenter.pshadow == this) {
        SceneCenter.pshadow = null;
      }
    }

    protected void OnValidate()
    {
      Shader.SetGlobalColor("_FakeLightColor", color);
    }
  } // class FakeShadowLight_Dll
} // namespace game.mono.shadow
