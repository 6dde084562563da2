/*
 * Top node of the panel tree; its children must be modules.
 */
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:root")]
    public class PanelSetting_Root : PanelTreeCore
    {
    }
}
