/*
 * Pushes one stored color to each listed component that implements IValueField<Color> when
 * OnDisabled is called; other entries are skipped.
 */
using pure.refactor;
using pure.ui;
using UnityEngine;

namespace game.ui {
    public abstract class ColorCache_Dll : MonoBehaviour {
        public Color color = Color.white;
        [TypeLimite(typeof(Component), new[] { typeof(IValueField<Color>) })]
        public Component[] list = new Component[0];

        protected void OnDisabled()
        {
            for (int i = 0; i < list.Length; i++) {
                if (list[i] is IValueField<Color> c) {
                    c.SetValue(this.color);
                }
            }
        }
    }
}
