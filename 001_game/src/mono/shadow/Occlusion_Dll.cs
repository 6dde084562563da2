/*
 * Before each render of the attached camera, pushes color and power as global shader values, so
 * shaders reading _OCCLUSION_COLOR_ and _OCCLUSION_POWER_ get this component's settings.
 */
#region Using

using game.manager;
using pure.utils.memory;
using UnityEngine;

#endregion

namespace game.mono.shadow {
  [RequireComponent(typeof(Camera))]
  public abstract class Occlusion_Dll : MonoBehaviour {
    // occlusion Color
    public Color color = new Color(148f / 255, 192f / 255, 212f / 255, 84f / 255);
    // power
    [Range(0.0001f, 3f)] public float power = 1f;

    protected void OnPreRender()
    {
      Shader.SetGlobalColor("_OCCLUSION_COLOR_", color);
      Shader.SetGlobalFloat("_OCCLUSION_POWER_", power);
    }

  } // class Occlusion_Dll
} // namespace game.mono.shadow
