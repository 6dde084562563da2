/*
 * Gives the two kinds of neighbor link, a direct neighbor or a jump.
 */
namespace pure.scene.nav.solver {
    public enum NeighborType {
        Neighbor,
        Jump
    }
}
