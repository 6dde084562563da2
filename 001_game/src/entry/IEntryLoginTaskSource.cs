/*
 * Supplies a login GameTask for a given indent level.
 */
namespace game.entry
{
    public interface IEntryLoginTaskSource 
    {
        GameTask GetTask(int indent);
    }


}
