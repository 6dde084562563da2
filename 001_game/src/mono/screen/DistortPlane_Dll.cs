/*
 * Each enabled plane caches its MeshRenderer, exposed through GetRenderer, then waits one frame at
 * a time until SceneCenter.distionGroup evaluates true and adds itself to it.
 */
#region Using

using System.Collections;
using game.manager;
using UnityEngine;

#endregion

namespace game.mono.screen {
  [RequireComponent(typeof(MeshRenderer))]
  public abstract class DistortPlane_Dll : MonoBehaviour {
    private MeshRenderer _renderer = null;

    public Renderer GetRenderer()
    {
      return _renderer;
    }
    protected void OnEnable()
    {
      _renderer = GetComponent<MeshRenderer>();
      StartCoroutine(add_to_list());
    }

    private IEnumerator add_to_list()
    {
      while (!SceneCenter.distionGroup) {
        yield return null;
      }
      SceneCenter.distionGroup.Add(this);
    }
  } // class DistortPlane_Dll
} // namespace game.mono.screen
