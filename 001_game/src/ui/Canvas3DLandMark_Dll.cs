using UnityEngine;

namespace game.ui {
    /// <summary>
    /// Sits on the 3D space of a Canvas3D and lists its landmarks, the places where a model can be
    /// put (LankMarkPicker_Dll).
    /// </summary>
    public abstract class Canvas3DLandMark_Dll : MonoBehaviour {
        public Transform[] landMarks = new Transform[0];

        /// <summary>
        /// The landmark at index, or null when the index is outside the list.
        /// </summary>
        public Transform GetPosition(int index) {
            if (index < 0 || index >= landMarks.Length) {
                return null;
            }
            return landMarks[index];
        }
    }
}
