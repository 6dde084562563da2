/*
 * Lets Lua scripts push and pop scene control blockers. Each Lua table becomes a LuaSceneLocker
 * whose scene mode is read from the table. The locker is registered with SceneManager under the
 * table's hash code, so Remove called with the same table finds it and unregisters it.
 */
using game.scene;
using System.Collections.Generic;
using XLua;

namespace game.lua
{
	public class LuaSceneLocker : IControlBlocker
	{
		private LuaSceneLocker(LuaTable tb)
		{
			// A table without a mode field gets IOLock.
			if(tb.TryGet("mode", out int mode))
				_mode = (SceneSpecialMode) mode;
			else
				_mode = SceneSpecialMode.IOLock;
		}

		SceneSpecialMode _mode;

		SceneSpecialMode IControlBlocker.sceneMode => _mode;

		static readonly Dictionary<int, IControlBlocker> s_locker = new Dictionary<int, IControlBlocker>();

		public static void Add(LuaTable tb)
		{
			LuaSceneLocker tar = new LuaSceneLocker(tb);
			int key = tb.GetHashCode();
			// A second Add for the same table key is ignored, so a single Remove undoes it.
			if (!s_locker.ContainsKey(key))
			{
				s_locker.Add(key, tar);
				SceneManager.AddLocker(tar);
			}
				
		}

		public static void Remove(LuaTable tb)
		{
			int key = tb.GetHashCode();
			if (s_locker.TryGetValue(key, out var tar))
			{
				SceneManager.RemoveLocker(tar);
				s_locker.Remove(key);
			}
		}
	}
}
