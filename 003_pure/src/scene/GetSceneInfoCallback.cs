/*
 * Returns scene information as a string.
 */
namespace pure.scene {
    public delegate string GetSceneInfoCallback();
}
