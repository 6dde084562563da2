/*
 * Collects jump paths inside event areas and looks them up by position. When first enabled, each
 * component waits frame by frame in a coroutine until the navigator for its layer exists, then
 * resolves every jump point to a path and registers itself in a shared static list. FindArea picks
 * the first registered area whose event area contains a position, and FindPath on that area
 * returns the path whose first point lies nearest. Destroying the component removes it from the
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using game.manager;
using game.mono.area;
using game.physic;
using pure.physic;
using UnityEngine;

namespace game.mono.mono {
    public abstract class JumpArea_Dll : MonoBehaviour {
        public      Vector3[]                   jumpPoints = new Vector3[0];
        private     IPhysicScene                _scene;
        private     List<NavCppJumPath>         _paths;
        public      short                       navLayer;
        public      Navigator_Dll               navigator;
        public      EventArea_Dll area {
            get => _area;
            set => _area = value;
        }

        static List<JumpArea_Dll> areaList = new List<JumpArea_Dll>();
        [SerializeField]
        private EventArea_Dll _area;

        public static JumpArea_Dll FindArea(Vector3 position) {
            for (int i = 0; i < areaList.Count; i++) {
                JumpArea_Dll jd = areaList[i];
                if (jd.in_area(position)) {
                    // The first containing area decides the result: if it has no paths, the search
                    // stops with null rather than trying later areas.
                    if (jd._paths == null || jd._paths.Count <= 0) {
                        return null;
                    }

                    return jd;
                }
            }

            return null;
        }

        private bool in_area(Vector3 pos) {
            return _area && _area.InRange(pos);
        }

        protected void OnEnable() {
            // _paths stays null until the navigator is found, so a parse stopped by disabling
            // restarts on the next enable; after that it never runs again.
            if (_paths == null) {
                StartCoroutine(Parse());
            }
        }

        private IEnumerator Parse() {
            while (!EntityManager.TryGetNavigator(navLayer, out _scene)) {
                yield return null;
            }
            _paths = new List<NavCppJumPath>();
            for (int i = 0; i < jumpPoints.Length; i++) {
                NavCppJumPath n = null;
                if (_scene.TryFindJumpPath(jumpPoints[i], ref n) && n != null) {
                    _paths.Add(n);
                }
            }

            if (!areaList.Contains(this)) {
                areaList.Add(this);
            }
        }

        public NavCppJumPath FindPath(Vector3 p) {
            if (!_area || !_area.InRange(p)) {
                return null;
            }

            NavCppJumPath n = null;
            float     dis = float.MaxValue;

            for (int i = 0; i < _paths.Count; i++) {
                // Squared distance to the first point of each path; for example points 3 and 4
                // units away give 9 and 16, so the first wins.
                var  go = _paths[i].paths[0].ToVec3() - p;
                var  ss = go.sqrMagnitude;
                if (n == null || ss < dis) {
                    n   = _paths[i];
                    dis = ss;
                }
            }

            return n;
        }

        protected void OnDestroy() {
            areaList.Remove(this);
        }
    }
}
