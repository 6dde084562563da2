/*
 * Setting node tagged panel:open_to_object with no fields; Create builds a
 * MediatorComp_AutoPosition.
 */
using game.mediator.comp;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:open_to_object")]
    public class PanelSetting_OpenToObject : PanelCompCore
    {
        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_AutoPosition(mediator, this);
        }
    }
}
