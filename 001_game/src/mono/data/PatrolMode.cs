/*
 * Patrol kinds, numbered implicitly from None 0 to PathPingPone 4.
 */
namespace game.mono.data {

    public enum PatrolMode {
        None,
        Round,
        EventArea,
        PathOneWay,
        PathPingPone,
    }
}
