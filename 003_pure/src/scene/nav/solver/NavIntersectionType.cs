/*
 * Describes how an edge intersection turns out: fully connected, fully unconnected, or changing.
 */
namespace pure.scene.nav.solver {
    public enum NavIntersectionType {
        FULL_CONNECTION = 0,
        FULL_UNCONNECTION,
        CHANGE
    }
}
