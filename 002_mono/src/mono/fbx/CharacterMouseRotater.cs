using UnityEngine;

namespace mono.fbx
{
    public class CharacterMouseRotater : MonoBehaviour
    {
        private float _startx;
        private bool _press;
        private float _startrotate;

        /// <summary>
        /// Horizontal drag turns the model from the yaw it had when the button was pressed.
        /// </summary>
        internal void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _startx = Input.mousePosition.x;
                _press = true;
                _startrotate = transform.localEulerAngles.y;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _press = false;
            }

            if (_press)
            {
                var diff = Input.mousePosition.x - _startx;
                // The remainder keeps the sign, so the drag offset stays within -360 to 360 before
                // the start yaw is added.
                diff %= 360;
                transform.localEulerAngles = new Vector3(0, diff + _startrotate, 0);
            }
        }
    }
}
