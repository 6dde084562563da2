/*
 * Setting node tagged panel:child_select; its control and start fields reach the ChildSelector it
 * creates through this setting.
 */
using game.mediator.child;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:child_select")]
    public class PanelSetting_ChildSelect : PanelSetting_Container
    {
        public string control;

        public int start;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new ChildSelector(mediator, this);
        }
    }
}
