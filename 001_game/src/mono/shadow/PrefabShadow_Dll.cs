/*
 * Keeps a pooled shadow model under an entity, loaded from the prefab pointer and reparented to
 * the scene root. Enabling restarts the load coroutine, which first returns any previous shadow to
 * the pool; disabling returns it too. Each frame Update moves the shadow to the entity, turns it
 * to the yaw of SceneCenter.pshadow and raises it by that light's offset, then syncs its animator
 * with the entity's main animation collection.
 */
#region Using

using System.Collections;
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.refactor;
using pure.utils.memory;
using UnityEngine;

#endregion

namespace game.mono.shadow {
  public abstract class PrefabShadow_Dll : MonoBehaviour {

    #region Public Fields

    [AssetPtr(typeof(GameObject), "Shadow Prefab")] public AssetPtr prefab;
    public IModelEntity entity = null;

    #endregion

    #region Instance Fields

    private GameObject _shadow = null;
    private Transform _role = null;
    private Animator _animator = null;
    // animation cache
    private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();

    #endregion

    #region MonoBehaviour Members9
    protected void OnEnable()
    {
      // Stopping first means a second enable can't leave two loads both assigning _shadow.
      StopAllCoroutines();
      StartCoroutine(load());
    }

    #endregion

    #region Methods

    private IEnumerator load()
    {
      remove_shadow();
      if (!string.IsNullOrEmpty(prefab.file)) {
        var l = new PrefabLoader();
        var e = l.Load((string)prefab, AssetLife.SceneLife);
        // The loader's enumerator is stepped once per frame until it finishes.
        while (e.MoveNext()) {
          yield return null;
        }
        if (l.prefab) {
          _shadow = GameObjectPool.Get(l.prefab, LifeMode.SceneLife);
          _shadow.transform.SetParent(SceneCenter.rootTransform);
          _role = _shadow.transform.Find("role");
          _animator = _shadow.GetComponentInChildren<Animator>();
        }
      }
    }

    private void remove_shadow()
    {
      if (_shadow) {
        GameObjectPool.Back(_shadow);
        _shadow = null;
      }
    }

    private void update_animator()
    {
      if (_animator) {
        _ac.Update(_animator, entity.animCollection.main);
      }
    }

    protected void Update()
    {
      if (!_shadow || entity == null) {
        return;
      }
      var p = entity.position;
      FakeShadowLight_Dll light = SceneCenter.pshadow;
      if (light) {
        var r = light.transform.rotation;
        var euler = r.eulerAngles;
        _shadow.transform.rotation = Quaternion.Euler(new Vector3(0, euler.y, 0));
        if (_role) {
          var f = light.transform.rotation*Vector3.forward;
          // The child named role is stretched along y by 1 minus the light direction's normalised
          // y: a light pointing straight down gives 2, a level light gives 1.
          _role.localScale = new Vector3(1, 1 - f.y/f.magnitude, 1);
        }
        p.y += light.offset;
      }
      _shadow.transform.position = p;
      update_animator();
    }

    #endregion
    #region MonoBehaviour Members

    protected void OnDisable()
    {
      remove_shadow();
    }

    #endregion

  } // class PrefabShadow_Dll
} // namespace game.mono.shadow
