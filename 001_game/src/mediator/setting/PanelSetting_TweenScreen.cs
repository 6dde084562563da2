/*
 * Setting node tagged panel:tween_screen; begin, clicker and groupKey reach the
 * MediatorComp_TweenScreen it creates through this setting.
 */
using game.mediator.comp;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:tween_screen")]
    public class PanelSetting_TweenScreen : PanelCompCore
    {
        public bool   begin;
        public string clicker;

        public string groupKey;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_TweenScreen(mediator, this);
        }
    }
}
