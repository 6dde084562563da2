/*
 * Draws a log entry by calling the draw function of the Lua module named by luaFile. The call
 * receives the module table, a render bridge and the entry data. The bridge's render root is root
 * when assigned, and otherwise the drawn GameObject's transform.
 */
using pure.lua;
using pure.refactor;
using pure.ui;
using UnityEngine;
using XLua;

namespace game.ui
{
	public abstract class LogLuaDecorator_Dll : MonoBehaviour, ILogDecorator
	{
		private class lua_bridge : UIRendererBase
		{
			private Transform _t;

			protected override Transform renderRoot
			{
				get { return _t; }
			}

			internal void SetTransform(Transform s)
			{
				_t = s;
			}
		}

		[Asset(".lua", "Lua脚本")]
		public           string     luaFile;
		public           Transform  root;
		private          string     _lua;
		private          lua_bridge _bridge = new lua_bridge();

		void ILogDecorator.Draw(GameObject go, object data)
		{
			if (!go)
			{
				return;
			}

			// The Lua key is resolved from luaFile once and then cached.
			if (string.IsNullOrEmpty(_lua))
			{
				_lua = LuaManager.GetLuaKey(luaFile);
			}

			LuaTable      lt;
			LuaFunction f;
			if (LuaManager.TryGet(_lua, out lt) && lt.TryGet("draw", out f))
			{
				if (root)
				{
					_bridge.SetTransform(root);
				}
				else
				{
					_bridge.SetTransform(go.transform);
				}
				f.Action(lt, _bridge, data);
			}
		}
	}
}
