/*
 * Adds two calls to the Lua item callbacks: one creates the handler for each data entry, and one
 * picks a prefab index.
 */
namespace game.ui
{
	public interface ILuaPaneFactory : ILuaItem
	{
		//=====================================================
		ILuaItem createItem(IDataPane pane, object data, int index);
        int pickPrefab(IDataPane pane, object data, int index);
    }
}
