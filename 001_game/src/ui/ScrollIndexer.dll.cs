/*
 * Republishes a UIDataPane_Dll's scroll reports as an event for C# and Lua listeners. OnEnable
 * hooks pane.onScroll, on_scroll forwards only changed min/size pairs, and OnDisable and OnDestroy
 * unhook the pane and drop the listeners.
 */
using System;
using pure.ui;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using XLua;

namespace game.ui
{
    public abstract class ScrollIndexer_Dll : UIBehaviour, IUIChangable<ScrollVO>, IEventDispatcher<string, ScrollVO>,
        IEventInvoker, ILuaEvent
    {
        [NonSerialized] private SimpleEvent<string, ScrollVO> _itemEvent = new SimpleEvent<string, ScrollVO>();

        public UIDataPane_Dll pane;
        private ScrollVO _vo;

        protected override void OnEnable()
        {
            // A fresh ScrollVO on each enable, so change detection starts over.
            _vo = new ScrollVO();
            if (pane)
            {
                // Removing before adding keeps at most one subscription of on_scroll on the pane.
                pane.onScroll -= on_scroll;
                pane.onScroll += on_scroll;
            }
        }

        private void on_scroll(int v, int size)
        {
            // Fires only when min or size changed; listeners get the GameObject's name and the
            // same _vo instance each time, which is updated in place.
            if (_vo.min != v || _vo.size != size)
            {
                _vo.min = v;
                _vo.size = size;
                _itemEvent.Invoke(name, _vo);
            }
        }

        protected override void OnDisable()
        {
            if (pane)
            {
                pane.onScroll -= on_scroll;
            }
        }

        public void RemoveAllListeners()
        {
            _itemEvent.RemoveAllListeners();
        }

        public void AddListener(Action<string, ScrollVO> action)
        {
            _itemEvent.AddListener(action);
        }

        public void RemoveListener(Action<string, ScrollVO> action)
        {
            _itemEvent.RemoveListener(action);
        }

        public void AddListener(LuaFunction call)
        {
            // The Lua function is turned into a delegate through XLua's Cast.
            _itemEvent.AddListener(call.Cast<Action<string, ScrollVO>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _itemEvent.RemoveListener(call.Cast<Action<string, ScrollVO>>());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            RemoveAllListeners();
        }
    }
}
