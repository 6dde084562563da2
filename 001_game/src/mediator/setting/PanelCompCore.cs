/*
 * Base for setting nodes that build a mediator component; showPhase and hidePhase choose which
 * phase it reacts to.
 */
using game.mediator.enums;
using game.mediator.interfaces;

namespace game.mediator.setting
{
    public abstract class PanelCompCore : PanelTreeCore
    {
        public ShowHidePhase showPhase;

        public ShowHidePhase hidePhase;

        public abstract IMediatorComponent Create(MediatorCore mediator);
    }
}
