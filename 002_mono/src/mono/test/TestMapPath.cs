/*
 * While enabled, registers with PathGuideManager a path guide for this transform under a freshly
 * generated 64-bit id. On disable it removes the guide by that id.
 */
using game.ai.machine;
using pure;
using pure.utils.mathTools;
using UnityEngine;

namespace mono.test {
    public class TestMapPath : MonoBehaviour {

        /// <summary>
        /// Not read by this class.
        /// </summary>
        public Vector3 destiny;

        PathGuide_Test _data;

        protected void OnEnable() {
            _data = new PathGuide_Test( transform, GUID.GenerateInt64() );
            PathGuideManager.Add( _data  );
        }

        protected void OnDisable() {
            if ( _data != null ) {
                PathGuideManager.RemoveGuide( _data.guid );
                // Cleared so that a later disable does not try to remove the same guide again.
                _data = null;
            }
        }
    }
}
