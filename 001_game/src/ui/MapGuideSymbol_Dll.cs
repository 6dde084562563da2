/*
 * Places a marker for the map guide destination on the map. Each tick it hides the marker when
 * there is no model follow target, no control, no destination or a failed conversion. Otherwise it
 * shows the marker and moves it to the destination relative to the shared scroll offset, clamped
 * to a circle or the rect border so it stays visible at the edge.
 */
using game.ai.entity;
using pure.refactor;
using game.ai.machine;
using game.manager;
using game.mono.range;
using game.physic;
using pure;
using pure.physic;
using pure.ticker;
using pure.ui;
using pure.utils.memory;
using pure.utils.mathTools;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
// ReSharper disable TooWideLocalVariableScope

namespace game.ui
{
    public abstract class MapGuideSymbol_Dll : UIBehaviour, IMapControl, ITicker
    {
        public float maxArea = 5;

        public float visibleRange = 5;

        public RectTransform symbol;

        public Animation symbolAnim;

        private RectTransform _rectTransform;

        [SerializeField]
        private MapControl_Dll _control;
        
        public RectTransform rectTransform => _rectTransform ??= GetComponent<RectTransform>();
        public Vector2 offset { get; set; }
        public float cameraRotate { get; set; }
        
        /// <summary>
        /// Falls back to Round while no control is found.
        /// </summary>
        protected ImageShape shape => !_control ? ImageShape.Round : _control.shape;

        protected override void OnEnable()
        {
            if (!_control)
            {
                _control = GetComponentInParent<MapControl_Dll>();
            }

            if (!_rectTransform)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            base.OnEnable();
        }
        
        void ITicker.Tick(double now)
        {
            if (!(SceneCenter.followTarget is IModelEntity) || !_control)
            {
                GameObjectUtils.SetActive(symbol.gameObject, false);
                return;
            }

            if (!PathGuideManager.TryFindLocation(GuideType.Map, out var world) ||
                !_control.TryWorld2Map(world, out var screen))
            {
                GameObjectUtils.SetActive(symbol.gameObject, false);
                return;
            }
            
            // The animation plays only when the marker goes from hidden to shown, not on every
            // tick.
            if (!symbol.gameObject.activeSelf)
            {
                symbol.gameObject.SetActive(true);
                if (symbolAnim)
                {
                    symbolAnim.Play();
                }
            }
            
            var rect = rectTransform.rect;
            var padding = rect.size;
            var pivot = rectTransform.pivot;
            // The rect is placed so that the pivot sits at the origin, which puts its centre at
            // size times (0.5 - pivot).
            rect.position = -Vector2.Scale(padding, pivot);
            var center = rect.center;
            
            // Half the smaller side is the clamp radius for the Round shape.
            var min = Mathf.Min(padding.x, padding.y) * 0.5f;
            
            var glo = screen - offset;
            if (shape == ImageShape.Round)
            {
                // Clamping is around the pivot origin. Example with min 100: (300,0) becomes
                // (100,0).
                glo = Vector2.ClampMagnitude(glo, min);
            }
            else if (rect.Interset(center, glo, out var v))
            {
                glo = v;
            }
            var off = symbol.anchorMin;
            // Converts from pivot-relative to anchor-relative. Example: width 200, pivot 0.5 and
            // anchorMin 0 add 100 to x.
            glo += Vector2.Scale(padding, pivot - off);
            symbol.anchoredPosition = glo;
        }

        public void OnSceneChange()
        {
        }
    }
}
