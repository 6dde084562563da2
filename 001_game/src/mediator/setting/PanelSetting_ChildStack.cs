/*
 * Setting node tagged panel:child_stack; control, closeAsStackEmpty and autoOpenFirstChild reach
 * the ChildStack it creates through this setting.
 */
using game.mediator.child;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:child_stack")]
    public class PanelSetting_ChildStack : PanelSetting_Container
    {
        public string control;

        public bool closeAsStackEmpty;

        public bool autoOpenFirstChild;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new ChildStack(mediator, this);
        }
    }
}
