/*
 * Keeps a ScrollImage on the map centred on the follow target. Each tick it applies the control's
 * image scale as zoom, converts the target's world position to map pixels, and clamps that point
 * per axis so the view stays inside the map. The result becomes the image position and, through
 * SetOffset, the shared offset of every map child.
 */
using game.ai.entity;
using game.manager;
using game.physic;
using pure.ticker;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    [RequireComponent(typeof(MapControl_Dll))]
    public abstract class MapFollow_Dll : UIBehaviour, IMapControl, ITicker
    {
        public Vector2 offset { get; set; }
        public float cameraRotate { get; set; }
        
        public MapControl_Dll control;

        public ScrollImage_Dll image;

        private Vector3 _charPosition;

        protected override void OnEnable()
        {
            if (!control)
            {
                control = GetComponent<MapControl_Dll>();
            }

            // This sentinel makes the first tick after enabling recompute, unless the entity sits
            // exactly at (-1,-1,-1).
            _charPosition = -Vector3.one;
        }

        public void Tick(double now)
        {
            if (!isActiveAndEnabled || SceneCenter.followTarget is not IModelEntity en) return;
            
            var imgScale = control.GetImageScale();
            // Zoom is refreshed on every tick, even when the position check below returns early.
            image.zoom = imgScale;
            if (en.position == _charPosition || !control.TryWorld2Map(en.position, out var screen)) return;
            
            
            // 滚动区域的大小
            var size = image.GetPixelAdjustedRect().size;
            // 地图的锚点
            var anchor = image.anchor;
            // 地图的右下角坐标
            var endPoint = image.sprite.rect.position + image.sprite.rect.size * imgScale;
            // Clamp example with viewport width 200 and anchor 0.5: screen.x 50 gives edge -50, so
            // screen.x moves to 100. With endPoint.x 1000, screen.x 950 gives edge 850, above 800,
            // so screen.x drops to 900.
            var edge = screen - Vector2.Scale(size, anchor);
            for (var i = 0; i < 2; ++i)
            {
                // 边界
                if (edge[i] < 0)
                {
                    // 将偏移量归零
                    screen[i] -= edge[i];
                    edge[i] = 0;
                }

                var ed = endPoint[i];
                if (edge[i] <= ed - size[i]) continue;
                // 远离的增大的
                screen[i] += ed - size[i] - edge[i];
                edge[i] = ed - size[i];
            }

            control.SetOffset(screen);
            image.position = screen;
            // Stored only after a successful update, so a failed conversion is tried again on the
            // next tick.
            _charPosition = en.position;
        }

        public void OnSceneChange()
        {
        }
    }
}
