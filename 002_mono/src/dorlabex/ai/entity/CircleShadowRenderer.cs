/*
 * Draws a flat quad shadow under an entity as a separate GameObject and keeps it in step on each
 * tick. Enter builds the shadow unless suppressed. Tick rebuilds it when missing and hides it
 * while suppressed. It also toggles the shadow by the entity's visibility and view, and for the
 * host by its horse or Mount_Shadow children, then moves it under the entity. All instances share
 * one static mesh and one static suppression flag set by ApplyRuntimeQuality. Exit destroys the
 * shadow object.
 */
using game.ai.entity;
using pure.assetdb;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using pure.utils.mesh;
using UnityEngine;

namespace dorlabex.ai.entity {
    public class CircleShadowRenderer : IAuxInternalTick {
        // 所有影子共享一个四边形网格
        private static Mesh s_mesh;
        /// <summary>
        /// Shared by all instances, so one ApplyRuntimeQuality call takes effect for every shadow
        /// on its next Tick.
        /// </summary>
        private static bool s_suppressNonHost;

        private Material           _material;
        private GameObject         _shadow;
        private readonly string    _asset;

        private IModelEntity _entity;
        private readonly float _radius;
        
        [UnityEngine.Scripting.Preserve]
        public static void ApplyRuntimeQuality(int profile, bool desktop, bool emergency) {
            // On a non-desktop device, a profile of 0 or less or an emergency turns suppression
            // on; on desktop this flag is always cleared.
            s_suppressNonHost = !desktop && (profile <= 0 || emergency);
        }
        public CircleShadowRenderer(string asset, float radius) {
            _asset  = asset;
            _radius = radius;
        }
        
        void IAuxiliary.SetEntity(IEntity entity) {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter() {
            if (ShouldSuppress())
                return;
            EnsureShadow();
        }

        private void EnsureShadow() {
            if (_shadow || _entity == null)
                return;

            // If the material comes back empty, the method returns without a shadow, and the next
            // Tick calls it again.
            var task = AssetUtils.Read<Material>(_asset, AssetLife.Application);
            _material = task.asset;
            if (!_material)
                return;

            _shadow = new GameObject($"SHADOW_{_entity.name}", typeof(MeshRenderer), typeof(MeshFilter)) {
                hideFlags = HideFlags.DontSave,
            };

            var renderer = _shadow.GetComponent<MeshRenderer>();
            var filter   = _shadow.GetComponent<MeshFilter>();
            if (!s_mesh) {
                s_mesh = new Mesh();
                QuadGenerator.Generate(s_mesh, 1f, 1f, 1, 1, 0.002f);
            }

            renderer.sharedMaterial = _material;
            filter.sharedMesh = s_mesh;
            // Scaling x and z by twice the radius sizes the shared mesh to the diameter; a radius
            // of 0.5 gives a scale of (1, 1, 1).
            _shadow.transform.localScale = new Vector3(_radius * 2, 1, _radius * 2);
        }

        void ITicker.Tick(double now) {
            if (_entity == null)
                return;

            if (ShouldSuppress()) {
                if (_shadow)
                    GameObjectUtils.SetActive(_shadow, false);
                return;
            }

            if (!_shadow)
                EnsureShadow();
            if (!_shadow)
                return;
            
            var renderer = _entity.GetAttach<ComplexRenderer>();
            // Only the host looks up its renderer's horse and Mount_Shadow children. When either
            // is present and not switched off, this default shadow is hidden.
            var mountShadow = _entity.isHost ? renderer?.GetChildByName("Mount_Shadow") : null;
            var horse = _entity.isHost ? renderer?.GetChildByName("horse") : null;
            bool hideDefaultShadow =
                (horse != null && !horse.isOff) ||
                (mountShadow != null && !mountShadow.isOff);
            GameObjectUtils.SetActive(_shadow, _entity.visible && _entity.inView && !hideDefaultShadow);

            var pos = _entity.position;
            // The shadow sits just above ground level whatever the entity's height, offset by
            // minus the radius on x and z. For example, radius 0.5 at (10, 3, 4) places it at
            // (9.5, 0.001, 3.5).
            pos.y = 0.001f;
            pos.x += -_radius; pos.z += -_radius;
            _shadow.transform.position = pos;
        }

        private bool ShouldSuppress() {
            // Only non-host entities are suppressed, and only while the static flag is on; an
            // entity that was never set is not suppressed.
            return _entity != null && !_entity.isHost && s_suppressNonHost;
        }

        void IAuxiliary.Exit() {
            if (_shadow) {
                // Destroying the shadow object leaves the shared static mesh in place for the
                // other shadows.
                UnityEngine.Object.DestroyImmediate(_shadow);
                _shadow = null;
            }
        }
    }
}
