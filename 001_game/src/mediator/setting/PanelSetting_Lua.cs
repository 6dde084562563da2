/*
 * Setting node tagged panel:lua whose luaFile field travels with it into the MediatorComp_Lua it
 * creates.
 */
using game.mediator.comp;
using game.mediator.interfaces;
using pure.database.tree;

namespace game.mediator.setting
{
    [Tree("panel:lua")]
    public class PanelSetting_Lua : PanelCompCore
    {
        public string luaFile;

        public override IMediatorComponent Create(MediatorCore mediator)
        {
            return new MediatorComp_Lua(mediator, this);
        }
    }
}
