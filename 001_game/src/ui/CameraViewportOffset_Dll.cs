/*
 * Registers itself as a viewport modifier with the scene camera controller while enabled and
 * removes itself on disable, carrying a serialized offset.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using game.cam;

namespace game.ui {
    public abstract class CameraViewportOffset_Dll : UIBehaviour, cam.ICameraViewportModifier {
        [SerializeField]
        Vector2 _offset;
        ICameraControl _setting;
        public Vector2 offset { get => _offset; set { _offset = value; } }

        protected override void OnEnable()
        {
            // The controller is read at enable time; with none present, nothing is registered.
            this._setting = manager.SceneCenter.camCtrl;
            if(_setting != null) {
                _setting.Add(this);
            }
        }

        protected override void OnDisable()
        {
            if (_setting != null) {
                _setting.Remove(this);
            }
        }
    }
}
