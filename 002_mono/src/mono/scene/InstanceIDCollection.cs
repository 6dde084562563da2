/*
 * Sealed subclass of InstanceIdCollection_Dll adding no members; behaviour is inherited.
 */
using pure.ticker;
using pure.scene;

namespace mono.scene {
    public sealed class InstanceIDCollection : InstanceIdCollection_Dll {
    }
}
