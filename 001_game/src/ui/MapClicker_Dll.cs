/*
 * Turns pointer clicks on a UI rectangle into world positions and broadcasts them together with
 * this object's name. The click is first converted to a local point with the parent canvas camera,
 * then mapped to the world by the controller. C# and Lua listeners share one event.
 */
using pure.ui;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;

namespace game.ui
{
    public abstract class MapClicker_Dll : UIBehaviour, IPointerClickHandler,IUIClickable<Vector3>
    {
        private SimpleEvent<string,Vector3> _events=new SimpleEvent<string,Vector3>();
        public MapControl_Dll controller;
        private RectTransform _rect;
        private Camera _worldCamera;
        protected override void OnEnable()
        {
            // The rect and camera are looked up only on the first enable; the camera lookup needs
            // a Canvas in the parents.
            if (!_rect)
            {
                _rect = GetComponent<RectTransform>();
            }

            if (!_worldCamera)
            {
                _worldCamera = GetComponentInParent<Canvas>().worldCamera;
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData evt)
        {
            var pos = new Vector2();
            // No event fires without a controller, or when either conversion fails.
            if (controller
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(this._rect, evt.position, _worldCamera,
                    out pos) && controller.TryMap2World(pos,out var v))
            {
                _events.Invoke(name,v);
            }
        }

        void IEventInvoker.RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }
        public void AddListener(System.Action<string, Vector3> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(System.Action<string, Vector3> action)
        {
            _events.RemoveListener(action);
        }

        void ILuaEvent.AddListener(LuaFunction call)
        {
            // Lua functions are converted to the same delegate type as the C# listeners.
            _events.AddListener(call.Cast<System.Action<string, Vector3>>());
        }

        void ILuaEvent.RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<System.Action<string, Vector3>>());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Listeners are dropped on destroy so nothing is left bound to this object.
            _events.RemoveAllListeners();
        }
    }
}
