/*
 * Setting node that builds the animation-only component; animation names the child holding the
 * Animation, empty meaning the panel itself.
 */
using game.mediator.comp;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:animation_only")]
    public class PanelSetting_AnimationOnly : PanelCompCore
    {
        public string animation;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_AnimationOnly(mediator, this);
        }
    }
}
