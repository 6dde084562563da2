/*
 * Grouping node; ParseRoot accepts only modules as the root's direct children.
 */
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:module")]
    public class PanelSetting_Module : PanelTreeCore
    {
        public string module;
    }
}
