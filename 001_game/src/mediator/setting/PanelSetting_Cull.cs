/*
 * Setting node tagged panel:cull; the flags in mode decide whether the panel hides views below,
 * hides the scene or acts as a singleton.
 */
using game.mediator.comp;
using game.mediator.enums;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:cull")]
    public class PanelSetting_Cull : PanelCompCore
    {
        public PanelCulling mode;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_Culling(mediator, this);
        }
    }
}
