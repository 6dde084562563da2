
/*
 * Serializable range that also records a GuideType, defaulting to Map.
 */
namespace game.mono.range {
    [System.Serializable]
    public class Range_Guide : RangeBase {
        public GuideType type = GuideType.Map;
    }
}
