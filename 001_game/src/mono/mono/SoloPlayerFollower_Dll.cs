/*
 * Spawns one copy of a prefab on Start and parents it under a long-lived object. Each frame it
 * moves the copy to the followed target's position, or to the origin when there is no target. The
 * copy is destroyed with this component.
 */
using game.manager;
using UnityEngine;
using UnityEngine.Serialization;
using pure.utils.memory;

namespace game.mono.mono
{
    public abstract class SoloPlayerFollower_Dll : MonoBehaviour
    {
        public GameObject prefab;
        private GameObject _go;

        protected void Start()
        {
            if (prefab)
            {
                _go = Instantiate(prefab);
                GameObjectUtils.SetActive(_go, true);
                _go.transform.SetParent(GameObjectUtils.longLiveObject.transform);
            }
        }

        protected void Update()
        {
            if (_go)
            {
                var target = SceneCenter.followTarget;
                // A null follow target places the copy at the origin.
                _go.transform.position = target?.position ?? Vector3.zero;
            }
        }

        protected void OnDestroy()
        {
            if (_go)
            {
                Destroy(_go);
            }
        }
    }
}
