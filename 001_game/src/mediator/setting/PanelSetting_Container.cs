/*
 * Shared base for child-container settings; panels placed under one are never main.
 */
namespace game.mediator.setting
{
    public abstract class PanelSetting_Container : PanelCompCore
    {
    }
}
