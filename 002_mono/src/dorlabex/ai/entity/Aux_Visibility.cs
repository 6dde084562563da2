/*
 * A data-only auxiliary that holds a VisibleSetting for its entity.
 */
using game.ai.entity;

namespace dorlabex.ai.entity {
    public class Aux_Visibility : DataAuxilary {
        public VisibleSetting setting;
        public Aux_Visibility () {}
    }
}
