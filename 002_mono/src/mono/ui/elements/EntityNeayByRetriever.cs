/*
 * A sealed subclass of EntityNearByRetriever_Dll that adds no members.
 */
using game.ui;

namespace mono.ui.elements {
    public sealed class EntityNeayByRetriever : EntityNearByRetriever_Dll {
    }
}
