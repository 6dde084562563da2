/*
 * Common base making every panel setting a tree node whose children are panel settings.
 */
using pure.database.tree;

namespace game.mediator.setting
{
    public abstract class PanelTreeCore : RuntimeTreeArray<PanelTreeCore>
    {
    }
}
