/*
 * Setting node tagged panel:child_normal whose Create builds a ChildGroup for the given mediator.
 */
using game.mediator.child;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:child_normal")]
    public class PanelSetting_ChildNormal : PanelSetting_Container
    {
        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new ChildGroup(mediator, this);
        }
    }
}
