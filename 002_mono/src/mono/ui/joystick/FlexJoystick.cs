/*
 * Joystick component listed as UI/Joy Stick that also filters canvas raycasts. A pointer inside
 * the active object named "chat" is rejected, so the joystick does not take touches meant for that
 * button.
 */
namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    [AddComponentMenu("UI/Joy Stick", 35)]
    [RequireComponent(typeof(RectTransform))]
    public sealed class FlexJoystick : game.ui.FlexJoystick_Dll, ICanvasRaycastFilter
    {
        private const string MessageButtonName = "chat";

        private RectTransform _messageButton;

        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // The lookup repeats on each raycast until an object with that name is found.
            if (!_messageButton)
            {
                var button = GameObject.Find(MessageButtonName);
                if (button)
                {
                    _messageButton = button.transform as RectTransform;
                }
            }

            // Returning false makes the event system ignore this graphic at that point.
            return !_messageButton
                || !_messageButton.gameObject.activeInHierarchy
                || !RectTransformUtility.RectangleContainsScreenPoint(_messageButton, screenPoint, eventCamera);
        }
    }
}
