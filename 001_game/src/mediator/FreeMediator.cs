/*
 * Empty GameMediator subclass adding no members to MediatorCore.
 */
namespace game.mediator
{
    public class FreeMediator : GameMediator
    {
    }
}
