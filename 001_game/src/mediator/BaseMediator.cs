namespace game.mediator
{
    /// <summary>
    /// Mediator of panels of the base type; all behaviour comes from GameMediator.
    /// </summary>
    public class BaseMediator : GameMediator
    {
    }
}
