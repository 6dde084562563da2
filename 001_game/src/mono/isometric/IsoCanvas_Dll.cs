/*
 * Positions an isometric background canvas that follows the camera's render area and drives its
 * IsoGraphics children. On enable it registers with the parent ticker through TickableMono, fills
 * in its children from descendants when none are assigned, and stretches its local z scale to undo
 * the camera's tilt. OnSceneStart initialises every child with the setting's render area. Each
 * Tick then moves the canvas within its region and ticks each child with that same area.
 * Positioning, initialising and ticking are all skipped while setting is unassigned.
 */
using game.cam;
using game.mono.interfaces;
using game.mono.mono;
using game.scene;
using pure.ticker;
using UnityEngine;

namespace game.mono.isometric
{
    public abstract class IsoCanvas_Dll : TickableMono, IAwaker
    {
        public IsoCameraSetting_Dll setting;

        [SerializeField] private IsoGraphics[] _children;

        /// <summary>
        /// Fix leaves the canvas where it is. SceneSize confines it to a rect from the origin to
        /// setting.sceneSize, and Boundary confines it to the boundary rect. Both rects are in
        /// pixels.
        /// </summary>
        public enum PositionMode
        {
            Fix,
            SceneSize,
            Boundary
        }

        public PositionMode mode;

        /// <summary>
        /// 背景有效范围
        /// </summary>
        public Rect boundary;

        /// <summary>
        /// 文件中图片的尺寸（非贴图尺寸）
        /// </summary>
        public Vector2 pixelSize;

        /// <summary>
        /// Used by update_position to turn pixels into units. It falls back to 65 when no setting
        /// is assigned.
        /// </summary>
        public int pixelPerUnits => setting ? setting.pixelPerUnit : 65;

        public IsoGraphics[] children
        {
            get => _children;
            set => _children = value;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Children set in the inspector or through the setter are kept. Only a missing or
            // empty array is filled, and the search includes this object's own components.
            if (_children == null || _children.Length == 0)
            {
                _children = GetComponentsInChildren<IsoGraphics>();
            }

            set_distorsion();
        }

        public void OnSceneStart()
        {
            if (_children != null && setting)
            {
                var data = setting.renderArea;
                for (int i = 0; i < _children.Length; i++)
                {
                    _children[i].Initialize(data);
                }
            }
        }

        private void clear_distorsion()
        {
            transform.localScale = UnityEngine.Vector3.one;
        }

        private void set_distorsion()
        {
            if (setting)
            {
                var data = setting.data;
                var s = UnityEngine.Vector3.one;
                // Stretches z by the reciprocal of the y part of the unit vector (0, height,
                // distance). With height 3 and distance 4 the vector is (0, 0.6, 0.8), so z is
                // scaled by about 1.667. The factor is kept in scalez for update_position.
                var source = new UnityEngine.Vector3(0f, data.height, data.distance);
                var n = source.normalized;
                s.z = 1f / n.y;
                transform.localScale = s;
                scalez = s.z;
            }
        }

        public override void Tick(double now)
        {
            if (!setting)
                return;
            // The canvas is moved before the children are ticked.
            update_position();
            if (_children != null)
            {
                var arena = setting.renderArea;
                for (int i = 0; i < _children.Length; i++)
                {
                    _children[i].Tick(arena);
                }
            }
        }

        /// <summary>
        /// Stays 1 until set_distorsion runs with a setting. update_position multiplies heights by
        /// it.
        /// </summary>
        public float scalez { get; private set; } = 1;

        private void update_position()
        {
            if (setting && mode != PositionMode.Fix)
            {
                var region = mode == PositionMode.SceneSize
                    ? new Rect(UnityEngine.Vector2.zero, setting.sceneSize)
                    : boundary;
                // The region and the image size are converted from pixels to units, and their
                // heights are stretched by scalez to match the z scale.
                float inv = 1f / pixelPerUnits;
                region.position *= inv;
                region.size *= inv;
                region.height *= scalez;

                var area = setting.renderArea;
                var size = pixelSize * inv;
                size.y *= scalez;

                Vector2 proportion = Vector2.zero;
                // Fraction of the region the view has travelled across. It is taken as zero when
                // the view is as wide or tall as the region.
                float slackX = region.width - area.width;
                float slackY = region.height - area.height;
                // Example: region x 0 and width 20, with area x 5 and width 10, gives slack 10 and
                // proportion 0.5. With an image 15 units wide the canvas x is 5 - 0.5 × 5 = 2.5.
                // The image moves more slowly than the view and spans the region exactly as the
                // view crosses it.
                proportion.x = slackX != 0f ? (area.x - region.x) / slackX : 0f;
                proportion.y = slackY != 0f ? (area.y - region.y) / slackY : 0f;
                Vector2 position = new Vector2(area.x - proportion.x * (size.x - area.width),
                    area.y - proportion.y * (size.y - area.height));

                // These clamps keep the image inside the region. The max-edge checks run last, so
                // an image larger than the region ends flush with the region's far edge.
                if (position.x < region.x)
                {
                    position.x = region.x;
                }

                if (position.y < region.y)
                {
                    position.y = region.y;
                }

                if (position.x + size.x > region.xMax)
                {
                    position.x = region.xMax - size.x;
                }

                if (position.y + size.y > region.yMax)
                {
                    position.y = region.yMax - size.y;
                }

                // The 2D y result drives world z, and world y is left unchanged.
                var pos = transform.position;
                pos.x = position.x;
                pos.z = position.y;
                transform.position = pos;
            }
        }
    }
}
