/*
 * On a left mouse press that is not over UI, casts a ray from the scene's main camera, or from
 * Camera.main if that is unset, against two layers. Hits are ordered nearest first. The first hit
 * whose parent entity retriever resolves to this object's NPC entity opens the shop panel for that
 * entity's id. The press is then logged and the scan ends.
 */
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace mono.npc {

    [DisallowMultipleComponent]
    public sealed class NpcVendorRightClick : MonoBehaviour {
        private const string ShopPanel = "PortableShopPanel_Main";
        /// <summary>
        /// Layers 15 and 16 combined, which is 32768 + 65536 = 98304; colliders on other layers are
        /// never hit.
        /// </summary>
        private const int InteractiveLayerMask = 1 << 15 | 1 << 16;

        private mono.data.NpcInstance _npc;

        void Awake() {
            _npc = GetComponent<mono.data.NpcInstance>();
        }

        void Update() {
            if ( !Input.GetMouseButtonDown( 0 ) ||
                game.ai.entity.SceneIO.IsOverUI() ) {
                return;
            }

            // Looked up again here because Awake may have run before the NpcInstance component was
            // present.
            if ( _npc == null ) {
                _npc = GetComponent<mono.data.NpcInstance>();
            }
            if ( _npc == null || _npc.entity == null ) {
                return;
            }

            var camera = game.manager.SceneCenter.mainCamera
                ? game.manager.SceneCenter.mainCamera
                : Camera.main;
            if ( camera == null ) {
                return;
            }

            var hits = Physics.RaycastAll( camera.ScreenPointToRay( Input.mousePosition ),
                    1000f, InteractiveLayerMask )
                .OrderBy( candidate => candidate.distance );
            foreach ( RaycastHit hit in hits ) {
                var retriver = hit.collider.GetComponentInParent<game.ai.entity.IEntityRetriver>();
                // Reference identity, so a different entity object with the same id does not
                // match.
                if ( retriver != null && ReferenceEquals( retriver.entity, _npc.entity ) ) {
                    var panel = game.mediator.PanelManager.Open( ShopPanel, _npc.entity.id, null );
                    Debug.Log( "NPC_VENDOR_LEFT_CLICK npc=" + _npc.entity.id +
                        " panel=" + ( panel != null ) );
                    return;
                }
            }
        }
    }
}
