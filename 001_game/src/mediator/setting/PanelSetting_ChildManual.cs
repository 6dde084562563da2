/*
 * Setting node tagged panel:child_manual whose Create builds a ChildManual for the given mediator.
 */
using game.mediator.child;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:child_manual")]
    public class PanelSetting_ChildManual : PanelSetting_Container
    {
        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new ChildManual(mediator, this);
        }
    }
}
