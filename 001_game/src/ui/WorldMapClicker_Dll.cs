/*
 * Runs in the editor and in play mode. In the editor, OnEnable collects the child MapUnitDll_Place
 * components into a serialized array and sets each one's raycast target to match its interactive
 * flag. In play mode, that stored array is used to subscribe on_click to every place while
 * enabled, and OnDisable removes those subscriptions. Outside listeners, from C# or Lua, subscribe
 * to a string event that ManualInvoke raises with this GameObject's name.
 */
using pure.ui;
using pure.utils.events;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

namespace game.ui
{
    [ExecuteInEditMode]
    public abstract class WorldMapClicker_Dll : UIBehaviour, IUIClickable, IEventDispatcher<string>, IEventInvoker, ILuaEvent
    {
        private SimpleEvent<string> _events = new SimpleEvent<string>();

        [SerializeField]
        private MapUnitDll_Place[] _places;
        /// <summary>
        /// The places are gathered only outside play mode, so at runtime the array is whatever was
        /// serialized. New child places need an editor refresh.
        /// </summary>
        protected override void OnEnable()
        {
            if (!Application.isPlaying)
            {
                this._places = this.GetComponentsInChildren<MapUnitDll_Place>();
                foreach (var place in this._places)
                {
                    var gb = place.GetComponent<Graphic>();
                    if (gb)
                    {
                        gb.raycastTarget = place.interactive;
                    }
                }
            }
            else if (this._places != null)
            {
                for (var i = 0; i < this._places.Length; i++)
                {
                    this._places[i].AddListener(on_click);
                }
            }  
        }
        private void on_click(MapUnitDll_Place place)
        {
        }
        public void RemoveAllListeners()
        {
            this._events.RemoveAllListeners();
        }

        public void AddListener(Action<string> action)
        {
            this._events.AddListener(action);
        }

        /// <summary>
        /// The Lua function is cast to Action&lt;string&gt; and stored like any other listener.
        /// </summary>
        public void AddListener(LuaFunction call)
        {
            this._events.AddListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            this._events.RemoveListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(Action<string> action)
        {
            this._events.RemoveListener(action);
        }

        /// <summary>
        /// All listeners are dropped before destruction, so none outlive the component.
        /// </summary>
        protected override void OnDestroy()
        {
            this.RemoveAllListeners();
            base.OnDestroy();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            if (this._places != null)
            {
                for (var i = 0; i < this._places.Length; i++)
                {
                    this._places[i].RemoveListener(on_click);
                }
            }
        }

        /// <summary>
        /// Sends the GameObject's name as the event payload to every listener.
        /// </summary>
        void IUIClickable.ManualInvoke()
        {
            this._events.Invoke(this.name);
        }
    }
}
