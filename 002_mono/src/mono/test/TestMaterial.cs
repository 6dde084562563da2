/*
 * On Start, clones the prefab and checks how a renderer's material arrays relate. It compares
 * sharedMaterials with a materials read, and then two successive materials reads. Each
 * comparison's element-by-element result is logged, and a second clone is made at the end.
 */
using UnityEngine;

namespace mono.test {
    public class TestMaterial : MonoBehaviour {
        public GameObject prefab;

        public void Start() {
            var inst0 = GameObject.Instantiate( prefab );
            inst0.name = prefab.name + "__clone0__";

            // Requires a Renderer somewhere in the clone, because GetComponentInChildren returns
            // null otherwise and the next line would throw.
            var renderer_0 = inst0.GetComponentInChildren<Renderer>();
            var materials_0 = renderer_0.sharedMaterials;
            var materials_2 = renderer_0.materials;
            is_same( materials_0, materials_2 );

            // Read a second time to see whether repeated reads return the same material instances.
            var materials_1 = renderer_0.materials;

            is_same( materials_2, materials_1 );

            var inst1 = GameObject.Instantiate( prefab );
        }

        void is_same( Material[] lista, Material[] listb ) {
            bool identical = true;
            // Arrays of different length count as different; otherwise every slot is compared with
            // Unity's object equality.
            if ( lista.Length == listb.Length ) {

                for ( int j = 0; j < lista.Length; j++ ) {
                    if ( lista[j] != listb[j] ) {
                        identical = false;
                    }
                }
            } else {
                identical = false;
            }

            Debug.Log( $"{lista} = {listb} is {identical}" );
        }

    }
}
