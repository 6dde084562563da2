/*
 * Sealed subclass of SimpleTicker_Dll adding no members; behaviour is inherited.
 */
using pure.scene;

namespace mono.scene {
    public sealed class SimpleTicker : SimpleTicker_Dll {}

}
