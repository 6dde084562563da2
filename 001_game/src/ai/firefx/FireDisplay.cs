/*
 * Two display contexts for fire effects: a real fight or a demo.
 */
namespace game.ai.firefx {
    public enum FireDisplay {
        Fight,
        Demo,
    }
}
