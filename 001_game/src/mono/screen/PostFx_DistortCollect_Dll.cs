/*
 * Registers itself as SceneCenter.distionGroup while enabled and collects distortion planes
 * through Add. On each Tick it turns the linked distortion effect on only while a collected
 * plane's renderer bounds intersect the view frustum of SceneCenter.mainCamera, or of
 * Camera.current when that is null.
 */
using game.manager;
using game.mono.mono;
using UnityEngine;
using System.Collections.Generic;
namespace game.mono.screen
{
    public abstract class PostFx_DistortCollect_Dll : TickableMono
    {
        public PostFx_Distortion_Dll distortion;

        /// <summary>
        /// Shared scratch array that CalculateFrustumPlanes refills on every check; a frustum has
        /// six planes.
        /// </summary>
        private static readonly Plane[] plants = new Plane[6];

        private List<DistortPlane_Dll> _planes = new List<DistortPlane_Dll>();

        protected override void OnEnable()
        {
            base.OnEnable();
            SceneCenter.distionGroup = this;
        }

        public void Add(DistortPlane_Dll plane)
        {
            if(!_planes.Contains(plane))
                _planes.Add(plane);
        }

        public override void Tick(double now)
        {
            var hasContent = has_render_content();
            // Writes `enabled` only when the value changes, so the effect's OnEnable and OnDisable
            // run just on transitions.
            if (distortion && hasContent != distortion.enabled)
                distortion.enabled = hasContent;
        }

        private bool has_render_content()
        {
            var camera = SceneCenter.mainCamera ?? Camera.current;
            if (!camera)
                return false;
            GeometryUtility.CalculateFrustumPlanes(camera, plants);
            // Walks backwards so RemoveAt does not skip the next entry. It returns at the first
            // visible plane, so stale entries at lower indices stay in the list until a later tick
            // reaches them.
            for (int i = _planes.Count - 1; i >= 0; i--)
            {
                var p = _planes[i];
                if (!p || !p.isActiveAndEnabled)
                {
                    _planes.RemoveAt(i);
                    continue;
                }
                var rd = p.GetRenderer();
                if (!rd)
                {
                    _planes.RemoveAt(i);
                    continue;
                }
                if (GeometryUtility.TestPlanesAABB(plants, rd.bounds))
                    return true;
            }
            return false;
        }

        protected override void OnDestroy()
        {
            // Clears the slot only if no other group has taken it since.
            if(SceneCenter.distionGroup == this)
                SceneCenter.distionGroup = null;
            base.OnDestroy();
        }
    }
}
