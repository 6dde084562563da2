/*
 * Plays a mediator's enter or exit screen tween from a shared on/off switch. Components with the
 * same group key share one switch from a static cache, so toggling it through the optional clicker
 * or Set moves every shown member together. Without a key, a random hash plus the mediator name
 * gives a private switch. While shown, a component follows the switch and tweens only when its own
 * state differs.
 */
using System.Collections.Generic;
using game.mediator.enums;
using game.mediator.setting;
using game.ui;
using pure.ui;
using pure.utils.mathTools;

namespace game.mediator.comp
{
    internal class MediatorComp_TweenScreen : MediatorCompCore
    {
        private readonly screen_switch _switcher;

        /// <summary>
        /// Raises onChange only when the value actually changes, so setting the same value again
        /// plays no tween.
        /// </summary>
        private class screen_switch
        {
            private bool _value;

            internal bool value
            {
                get => _value;
                set
                {
                    if (_value != value)
                    {
                        _value = value;
                        onChange?.Invoke(value);
                    }
                }
            }

            internal OnChange onChange;
        }

        /// <summary>
        /// Entries are never removed, so a group's switch keeps its value and any subscribed turn
        /// handlers until each member's OnHide.
        /// </summary>
        private static readonly Dictionary<string, screen_switch> h_cache = new();

        private static screen_switch get_switch(string name)
        {
            if (!h_cache.TryGetValue(name, out var s))
            {
                s = new screen_switch();
                h_cache.Add(name, s);
            }

            return s;
        }

        internal MediatorComp_TweenScreen(MediatorCore mediator, PanelSetting_TweenScreen setting) : base(mediator,
            setting)
        {
            var click_comp =
                string.IsNullOrEmpty(setting.clicker)
                    ? null
                    : mediator.GetUI<IUIClickable>(setting.clicker);

            if (click_comp != null)
            {
                click_comp.AddListener(on_click);
            }

            var key = setting.groupKey;

            if (string.IsNullOrEmpty(key))
            {
                key = GUID.GeneratHash64() + "__" + mediator.name;
            }

            _switcher = get_switch(key);
            // Each new component resets its group's shared switch to its own begin value. _on
            // matches it, so the first show plays no tween unless the switch has changed since.
            _switcher.value = setting.begin;
            _on = setting.begin;
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            if (showPhase == phase)
            {
                turn(_switcher.value);
                // Removing before adding keeps a single subscription when OnShow runs twice
                // without a hide.
                _switcher.onChange -= turn;
                _switcher.onChange += turn;
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            if (hidePhase == phase)
            {
                _switcher.onChange -= turn;
            }
        }

        private void on_click(string n)
        {
            _switcher.value = !_switcher.value;
        }

        private delegate void OnChange(bool val);

        private bool _on;

        private void turn(bool value)
        {
            // For example, with the switch true and _on false, EnterScreen plays and _on becomes
            // true.
            if (_on != value)
            {
                _on = value;
                var m = _on
                    ? UIAnimation_Dll.Mode.EnterScreen
                    : UIAnimation_Dll.Mode.ExistScreen;

                mediator.PlayTween(m);
            }
        }

        public void Set(bool value)
        {
            _switcher.value = value;
        }
    }
}
