/*
 * Turns an RTSpace_Dll's model root about its Y axis as the pointer is dragged horizontally. The
 * first drag event after a release records the pointer x and the model's current Y angle; each
 * later drag sets Y to that start angle plus the negated, scaled horizontal distance. Releasing
 * the pointer or disabling the component ends the drag so the next one starts from the model's new
 * angle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class UISpaceRotate_Dll : UIBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        #region unity

        protected override void OnEnable()
        {
            if (!_space)
            {
                _space = GetComponent<RTSpace_Dll>();
            }

            base.OnEnable();
        }

        #endregion

        #region api

        /// <summary>
        /// Degrees of rotation per pixel of horizontal drag; the sign is flipped when applied.
        /// </summary>
        [SerializeField] private float _flexbility = .1f;

        [SerializeField] private RTSpace_Dll _space;
        private float _startx;
        private bool _press;
        private float _startrotate;
        private Transform _target;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            _press = false;
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (!_space)
            {
                return;
            }

            // The model root is re-read on every drag, so a swapped model is picked up
            // immediately.
            _target = _space.modelRoot;

            if (_target)
            {
                // Pointer down does nothing, so the start of a drag is captured here on its first
                // event.
                if (!_press)
                {
                    _press = true;
                    _startx = eventData.position.x;
                    _press = true;
                    _startrotate = _target.localEulerAngles.y;
                }

                // With flexibility 0.1, a 300-pixel drag to the right turns the model -30 degrees;
                // the % 360 keeps the drag part within ±360 degrees.
                var rotx = eventData.position.x - _startx;
                rotx = -(rotx * _flexbility);
                rotx = rotx % 360;
                // X and Z rotation are forced to 0, discarding any tilt the model had.
                _target.localEulerAngles = new Vector3(0, rotx + _startrotate, 0);
            }
        }

        protected override void OnDisable()
        {
            _press = false;
            base.OnDisable();
        }

        #endregion
    }
}
