/*
 * What a seek aims at: a fixed position or a target.
 */
namespace game.ai.firefx {
    public enum SeekTarget {
        Position,
        Target,
    }
}
