/*
 * Source of a drop effect: none, an asset, or data, numbered 0 to 2.
 */
namespace game.mono.data {
    public enum DropFxSourceType {
        None,
        Asset,
        Data,
    }
}
