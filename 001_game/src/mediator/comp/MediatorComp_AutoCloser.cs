/*
 * Closes a panel when the player touches outside it, for the touch kinds chosen in the setting's
 * policy. Showing subscribes to SceneIO touch events, and hiding unsubscribes at the BeforeFade
 * phase. A touch is ignored while paused, within 0.3 seconds of opening, or while the selected UI
 * object is inside this panel or an open exception panel. It is also ignored within 0.3 seconds
 * after an exception panel with its own closer was hidden by anything other than an outside touch.
 */
using game.ai.entity;
using game.mediator.enums;
using game.mediator.setting;
using pure.utils.events;
using pure.utils.input;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.mediator.comp
{
    internal class MediatorComp_AutoCloser : MediatorCompCore
    {
        private PanelSetting_AutoClose _setting;
        private Camera _camera;
        private float  _openTime;
        private bool   _pausing;

        private EventSystem _event;
        /// <summary>
        /// True unless the last hide came from hit_test; read at hide time to stamp
        /// _manual_close_time.
        /// </summary>
        private bool        _manual_close;
        private float       _manual_close_time;

        internal MediatorComp_AutoCloser(MediatorCore mediator, PanelSetting_AutoClose setting) : base(mediator, setting)
        {
            _setting = setting;
        }

        /// <summary>
        /// Camera and event system are cached on the first show only, and any phase clears the
        /// pause flag.
        /// </summary>
        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            _pausing = false;
            if(phase == showPhase)
            {
                if(!_camera)
                {
                    _camera = CanvasManager.uiCamera;
                }

                SceneIO.events.AddListener(on_touch);
                _openTime = Time.unscaledTime;
                if(!_event)
                {
                    _event = EventSystem.current;
                }

                _manual_close = true;
                _manual_close_time = 0;
            }
        }

        /// <summary>
        /// Walks up from t, t included, so the root counts as its own child.
        /// </summary>
        private static bool is_child(Transform t, Object root)
        {
            for(;
                t != null;
                t = t.parent)
            {
                if(t == root)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Example: an exception panel hidden by its close button at 5.0 sets its stamp to 5.0, so
        /// a touch here at 5.2 is ignored, while one at 5.4 is handled.
        /// </summary>
        private bool has_exception()
        {
            var described = _event
                                ? _event.currentSelectedGameObject
                                : null;
            if(described == null || !described)
            {
                return false;
            }

            var t = described.transform;
            if(is_child(t, mediator.transform))
            {
                return true;
            }

            if(_setting.exceptions != null)
            {
                for(var i = 0; i < _setting.exceptions.Length; i++)
                {
                    var med = PanelManager.GetMediator(_setting.exceptions[i]);
                    if(med.transform)
                    {
                        if(med.active && is_child(t, med.transform))
                        {
                            return true;
                        }

                        var auto = med.GetMediatorComponent<MediatorComp_AutoCloser>();
                        if(auto != null)
                        {
                            if(Time.unscaledTime - auto._manual_close_time < 0.3f)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private void on_touch(TouchInfo evt)
        {
            if(has_exception())
            {
                return;
            }

            // 暂停状态不处理
            if(_pausing)
            {
                return;
            }

            // 增加延迟,避免打开和关闭在同一帧执行.
            if(Time.unscaledTime - _openTime < 0.3f)
            {
                return;
            }

            // Only the first branch whose flag and event type both match runs, so one event
            // triggers at most one hit test.
            if((_setting.policy & ClosePolicy.CloseAsPressOutSide) != 0 && evt.type == TouchEventType.Press)
            {
                hit_test(evt.screen);
            }
            else if((_setting.policy & ClosePolicy.CloseAsReleaseOutSide) != 0 && evt.type == TouchEventType.Release)
            {
                hit_test(evt.screen);
            }
            else if((_setting.policy & ClosePolicy.CloseAsClickOutSide) != 0 &&
                    evt.type                                            == TouchEventType.Click)
            {
                hit_test(evt.screen);
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            if(phase == ShowHidePhase.BeforeFade)
            {
                // An outside-touch close leaves 0 here, so other closers listing this panel as an
                // exception don't pause after it.
                _manual_close_time = _manual_close ? Time.unscaledTime : 0;
                SceneIO.events.RemoveListener(on_touch);
            }
        }

        /// <summary>
        /// Tests against the UI camera; clearing _manual_close before Hide marks this close as
        /// automatic for OnHide.
        /// </summary>
        private void hit_test(Vector2 position)
        {
            var isInside = RectTransformUtility.RectangleContainsScreenPoint(mediator.transform, position, _camera);
            if(!isInside)
            {
                _manual_close = false;
                mediator.Hide();
            }
        }

        public override void OnPause()
        {
            _pausing = true;
        }

        public override void OnResume()
        {
            _pausing = false;
        }
    }
}
