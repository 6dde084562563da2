/*
 * Lets the user spin a 3D model shown by a Graphic3D around its local Y axis by dragging
 * horizontally. Modify records the current model and its starting rotation. The first drag event
 * after a release captures the pointer x and the model's rotation, and later drags rotate relative
 * to them. Switching to another model or disabling the component restores the previous model's
 * recorded rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using game.ui;

namespace dorlabex.mono.ui
{
    // ============================================
    public sealed class Icon3dManualRotate : UIBehaviour, IGraphic3DModifier, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public float flexiblity = 0.5f;

        private float _startx;
        private bool _press;
        private Vector3 _defaultRotate;
        private Vector3 _startrotate;
        private GameObject _go;

        // ------------------------------------
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
        }

        // ------------------------------------
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            _press = false;
        }

        // ------------------------------------
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            // The gesture starts on the first drag event rather than on pointer down, so the
            // offset is measured from where dragging began.
            if (!_press)
            {
                _press = true;
                _startx = eventData.position.x;
                _press = true;
                _startrotate = _go.transform.localEulerAngles;
            }
            // Dragging left gives a positive angle. With flexiblity 0.5, a 100 px drag gives 50
            // degrees; the remainder keeps the offset inside ±360.
            var angle = (_startx - eventData.position.x) * flexiblity;
            angle = angle % 360;
            _go.transform.localEulerAngles = _startrotate + Vector3.up * angle;
        }

        // ------------------------------------
        protected override void OnDisable()
        {
            if (_go != null)
            {
                _go.transform.localEulerAngles = _defaultRotate;
                _go = null;
            }

            _press = false;
            base.OnDisable();
        }

        // ------------------------------------
        void IGraphic3DModifier.Modify(Graphic3D g, GameObject m)
        {
            // Calls that pass the same model keep the saved default, so the reset rotation is the
            // one from when that model was first seen.
            if (_go != m)
            {
                if (_go != null)
                {
                    _go.transform.localEulerAngles = _defaultRotate;
                }

                _go = m;
                _defaultRotate = _go.transform.localEulerAngles;
            }
        }
    }
}
