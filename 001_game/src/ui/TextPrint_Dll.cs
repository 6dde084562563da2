/*
 * Shows text with a typewriter effect on a child PText_Dll. Changing the text through the
 * property, SetValue or an inspector edit restarts a coroutine. That coroutine clears the
 * renderer, reveals one more character per interval while playing the AudioSource clip on each
 * character, and then raises the event with this object's name. Listeners come from C# delegates
 * or from Lua functions cast to Action<string>. Disabling stops the printing, and destroying
 * removes all listeners.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using pure.ui;
using pure.utils.events;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace game.ui
{
    [RequireComponent(typeof(AudioSource))]
    public abstract class
            TextPrint_Dll : MonoBehaviour
                          , IUIElement
                          , IValueField<string>
                          , IUIComplete
                          , IEventDispatcher<string>
                          , ILuaEvent
    {
        [SerializeField] [Multiline] string _text = string.Empty;

        SimpleEvent<string> _events = new SimpleEvent<string>();

        public float        interval = 0.1f;
        
        public AudioClip    sound;
        
        [SerializeField]  private PText_Dll _renderer;
        
        private AudioSource _audio;

        private Coroutine _printing;

        public string text
        {
            get { return _text; }
            set
            {
                // Assigning the same text does not restart printing.
                if (_text != value)
                {
                    _text = value;
                    StartPrint();
                }
            }
        }
        

        protected void OnEnable()
        {
            // Renderer and audio source are resolved lazily; enabling does not start printing by
            // itself.
            if (!_renderer)
            {
                _renderer = GetComponentInChildren<PText_Dll>();
            }

            if (!_audio)
            {
                _audio = GetComponent<AudioSource>();
            }

            if (_audio)
            {
                _audio.clip = sound;
            }
        }

        void StartPrint()
        {
            //文本打印
            if (isActiveAndEnabled)
            {
                // Stopping the previous run keeps a single print going at a time.
                if (_printing != null)
                    StopCoroutine(_printing);
                _printing = StartCoroutine(DoPrint());
            }
        }


        IEnumerator DoPrint()
        {
            if (!_renderer)
                yield break;

            int i = 0;
            _renderer.text = string.Empty;
            // Every wait comes before its character. Example: "abc" with interval 0.1 shows "a" at
            // 0.1 s, "ab" at 0.2 s and "abc" at 0.3 s, then raises the event; an empty text raises
            // it at once.
            while (i < _text.Length)
            {
                yield return Yielders.GetWaitForSeconds(interval);
                _renderer.text = _text.Substring(0, i + 1);
                if (_audio)
                {
                    _audio.Play();
                }

                i++;
            }
            // Not reached when the print is stopped early, so listeners only hear of a complete
            // print.
            _events.Invoke(name);
        }

        public void SetValue(string val)
        {
            text = val;
        }

        public string GetValue()
        {
            return text;
        }


        protected void OnValidate()
        {
            StartPrint();
        }

        protected void OnDisable()
        {
            StopAllCoroutines();
        }

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(LuaFunction call)
        {
            _events.AddListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(LuaFunction call)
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

        protected void OnDestroy()
        {
           RemoveAllListeners();
        }

        string IUIElement.name { get { return name; } }

        Transform IUIElement.transform { get { return transform; } }
    }
}
