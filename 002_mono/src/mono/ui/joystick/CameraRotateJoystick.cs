/*
 * Open subclass that adds nothing to game.ui.CameraRotateJoystick_Dll.
 */
namespace mono.ui.joystick
{
    using game.ui;
    using UnityEngine;

    public class CameraRotateJoystick : game.ui.CameraRotateJoystick_Dll
    {

    }
}
