
/*
 * Serializable RangeBase subtype with no members beyond those it inherits.
 */
namespace game.mono.range {
    [System.Serializable]
    public class Range_Data : RangeBase {
    }
}
