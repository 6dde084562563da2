/*
 * Plays a set of UI effects together and reports when all have stopped; list entries that are not
 * IUIEffect are skipped.
 */
using pure.refactor;
using pure.ui;
using pure.utils.memory;
using UnityEngine;

namespace game.ui {
    public abstract class CellFade_Dll : MonoBehaviour {
        public enum CellInOut {
            In,
            Out,
        }

        [TypeLimite(typeof(Component), new[] { typeof(IUIEffect) })]
        public Component[] compList = new Component[0];
        /// <summary>
        /// True when no listed effect is playing, including for an empty list.
        /// </summary>
        public bool done
        {
            get
            {
                for (int i = 0; i < compList.Length; i++) {
                    if (compList[i] is IUIEffect e && e.playing) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Each effect's GameObject is activated before Play is called.
        /// </summary>
        public void Play()
        {
            for (int i = 0; i < compList.Length; i++) {
                if (compList[i] is IUIEffect e) {
                    GameObjectUtils.SetActive(compList[i].gameObject, true);
                    e.Play();
                }
            }
        }
    }
}
