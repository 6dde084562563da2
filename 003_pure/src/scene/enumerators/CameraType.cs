/*
 * Names the camera kinds: the scene camera, the UI scene camera and the UI space camera.
 */
namespace pure.scene.enumerators {
    public enum CameraType {
        SCENE,
        UI_SCENE,
        UI_SPACE
    }
}
