/*
 * Wires a button whose clicks raise onClick, optionally hidden until a second clickable is
 * clicked, and blocks those clicks during a countdown shown in a text field. Both clickables share
 * on_click, which tells them apart by the name it receives. Listeners are attached on enable and
 * removed on disable, and disabling also drops every onClick subscriber.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using pure.lang;
using pure.ui;
using pure.utils.debug;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class QuitButton_Dll : UIBehaviour, ILangElement
    {
        [SerializeField] private bool _multiLang = true;

        public PClickable_Dll showClick;
        public PClickable_Dll button;
        [Range(0, 30)] public float cd;
        public PText_Dll text;
        public string format;

        [SerializeField] private string _langKey = string.Empty;
        public readonly SimpleEvent onClick = new();

        private bool _cooling;

        public bool multiLang
        {
            get => _multiLang;
            set => _multiLang = value;
        }

        public string langContent => format;

        public string langKey
        {
            get => _langKey;
            set => _langKey = value;
        }

        /// <summary>
        /// Replaces the countdown format with localized text; the same format is reported as the
        /// lang content.
        /// </summary>
        public void Restore(string val)
        {
            format = val;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Without the main button nothing is wired, and the reveal clickable is left
            // untouched.
            if (!button)
            {
                GlobalLogger.Error("no click button");
                return;
            }

            if (showClick)
            {
                set_visible(false);
                showClick.AddListener(on_click);
            }
            else
            {
                set_visible(true);
            }

            button.AddListener(on_click);
            // The countdown runs only when there is a text to show it and a positive cooldown;
            // otherwise clicks are never blocked.
            if (text && cd > 0)
                StartCoroutine(count_down());
        }

        private IEnumerator count_down()
        {
            _cooling = true;
            // Unscaled time keeps the countdown independent of Time.timeScale.
            var now = Time.unscaledTime;
            var due = now + cd;
            while (true)
            {
                var t = Time.unscaledTime;
                if (t > due)
                    break;
                // format receives the remaining seconds as {0}, rounded with F0: with cd 5, after
                // 1.3 seconds the remaining 3.7 shows as 4.
                text.text = string.Format(format, (due - t).ToString("F0"));

                yield return null;
            }

            text.text = string.Empty;
            _cooling = false;
        }

        private void set_visible(bool val)
        {
            if (button)
                GameObjectUtils.SetActive(button.gameObject, val);
            if (text)
                GameObjectUtils.SetActive(text.gameObject, val);
        }

        private void on_click(string n)
        {
            // Clicks on the main button are dropped while the countdown is running.
            if (n == button.name)
            {
                if (_cooling)
                    return;
                onClick.Invoke();
            }
            else if (showClick && n == showClick.name)
            {
                set_visible(true);
            }
        }

        protected override void OnDisable()
        {
            onClick.RemoveAllListeners();
            if (button)
                button.RemoveListener(on_click);
            if (showClick)
                showClick.RemoveListener(on_click);
        }
    }
}
