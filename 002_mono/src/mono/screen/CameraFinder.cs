/*
 * Each time it is enabled, finds all loaded Camera objects and logs them in one message, each
 * preceded by its index in the found array.
 */
using System.Text;
using UnityEngine;

namespace mono.screen {
    public class CameraFinder : MonoBehaviour {

        protected void OnEnable() {
            var objs = FindObjectsOfType( typeof( Camera ) );
            var sb = new StringBuilder();

            for ( int j = 0; j < objs.Length; ++j ) {
                sb.AppendFormat( "{0} {1}", j, objs[j] );
            }

            Debug.Log( sb );
        }
    }
}
