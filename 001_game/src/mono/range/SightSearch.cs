/*
 * Bundles an IAoi, a search range, a SightAgent and SightWork flags for one sight search.
 */
using game.physic;

namespace game.mono.range {

    public struct SightSearch {
        public IAoi aoi;
        public float searchRange;
        public SightAgent agent;
        public SightWork work;
    }
}
