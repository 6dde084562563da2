/*
 * Setting node for the outside-touch closer: policy defaults to closing on release outside, and
 * exceptions lists panel names whose selections or recent closes suppress closing.
 */
using game.mediator.comp;
using game.mediator.enums;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:auto_close")]
    public class PanelSetting_AutoClose : PanelCompCore
    {
        public ClosePolicy policy = ClosePolicy.CloseAsReleaseOutSide;

        public string[] exceptions;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_AutoCloser(mediator, this);
        }
    }
}
