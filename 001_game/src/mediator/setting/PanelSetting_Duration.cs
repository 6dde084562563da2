/*
 * Setting node tagged panel:duration; duration is added to the show time to get when the panel
 * hides.
 */
using game.mediator.comp;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:duration")]
    public class PanelSetting_Duration : PanelCompCore
    {
        public float duration;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_Duration(mediator, this);
        }
    }
}
