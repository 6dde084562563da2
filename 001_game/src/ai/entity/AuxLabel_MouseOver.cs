/*
 * A SimpleLabel that renders only for the entity that EntityManager currently reports as under the
 * mouse.
 */
using game.manager;
using UnityEngine;

namespace game.ai.entity {
    public class AuxLabel_MouseOver : SimpleLabel {
        protected override bool shouldRender {
            get {
                return base.shouldRender && entity == EntityManager.entityUnderMouse;
            }
        }
        /// <summary>
        /// Defaults to no text and white.
        /// </summary>
        public AuxLabel_MouseOver(GameObject prefab) : this(prefab, null, Color.white) {
        }
        public AuxLabel_MouseOver(GameObject prefab, string text, Color color) : base(prefab, text, color) {
        }
    }
}
