/*
 * Scrolls queued chat strings across a text strip one at a time. SetValue enqueues a message and
 * starts the move coroutine unless one is already running. Each message is placed at startobj's
 * position and tweened left by its own width plus width, at speed units per second. Once the queue
 * empties, listeners added from C# or Lua receive the object's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pure.ui;
using pure.utils.tween;
using pure.utils.tween.extension;
using XLua;
using UnityEngine.UI;
using pure.utils.events;
using System.Collections;
namespace mono.ui
{
    [LuaCallCSharp]
    public class UIChatMove : MonoBehaviour,IValueField<string>,ILuaEvent
    {
        public GameObject startobj;
        public Text text;
        public float width = 550.0f;
        public float speed = 110;
        SimpleEvent<string> _events = new SimpleEvent<string>();
        List<string> messages = new List<string>();
        /// <summary>
        /// Guards against a second move coroutine; OnEnable and SetValue start one only while this
        /// is false.
        /// </summary>
        private bool ismove = false;
        IEnumerator move()
        {
            ismove = true;
            if (messages.Count == 0)
            {
                ismove = false;
                yield break;
            }
            while (messages.Count > 0)
            {
                text.text = messages[0];
                gameObject.transform.localPosition = startobj.transform.localPosition;
                messages.RemoveAt(0);
                // Distance and duration example: a 450-wide rect plus width 550 gives 1000 units,
                // which at speed 110 takes about 9.1 seconds.
                float textwidth = (gameObject.transform as RectTransform).rect.width+ width;
                float movetime = textwidth / speed;
                Vector3 target = new Vector3(gameObject.transform.localPosition.x - textwidth, 0, 0);
                var tweens = gameObject.transform.TweenMoveTo(target, true)
                .SetDuration(movetime).SetEaseType(EaseType.Linear);
                tweens.Play();
                yield return new WaitForSeconds(movetime);
            }
            // Fires only after the whole queue has scrolled, passing this object's name.
            _events.Invoke(name);
            ismove = false;
            yield return null;
        }
        public void OnEnable()
        {
            if(messages.Count!=0&&text != null&&!ismove)
            StartCoroutine(move());
        }

        public void OnDisable()
        {
            // Drops pending messages, so re-enabling does not resume them.
            ismove = false;
            messages.Clear();
        }
        public void SetValue(string val)
        {
            // Empty strings are not queued, but they still start the coroutine if it is idle, and
            // it then ends at once.
            if (!string.IsNullOrEmpty(val))
            {
                messages.Add(val);
            }
            if (gameObject.activeInHierarchy && text != null&&!ismove)
                StartCoroutine(move());
        }

        public string GetValue()
        {
            // Always returns null; the queue cannot be read back.
            return null;
        }
        // EventFunctions
        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }
        public void AddListener( LuaFunction call )
        {
            _events.AddListener(call.Cast<Action<string>>());
        }

        public void RemoveListener( LuaFunction call )
        {
            _events.RemoveListener(call.Cast<Action<string>>());
        }
        public void AddListener(Action<string> action)
        {
            _events.AddListener(action);
        }
        public void RemoveListener(Action<string> action)
        {
            _events.RemoveListener(action);
        }
    }
    /// <summary>
    /// Plain data holder kept out of the Lua bindings by the BlackList attribute.
    /// </summary>
    [BlackList]
    public class ItemPosData
    {
        public float X;
        public float ScaleTimes;
        public int Order;
    }
}
