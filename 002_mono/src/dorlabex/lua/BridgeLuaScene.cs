/*
 * Static functions exposed to Lua that find entities by id through EntityManager and report, as
 * plain numbers, how the scene's follow target relates to an entity or which entity it targets of
 * a given type. Any failed lookup returns 0.
 */
using game.ai.entity;
using game.manager;
using pure.lua;
using XLua;

namespace dorlabex.lua
{
	// ============================================
	[LuaNameSpace]
	[LuaCallCSharp]
	public static class BridgeLuaScene
	{
		[LuaNameSpace]
		public static int GetRelationTo(long entityId)
		{
			var p = EntityManager.Find<IModelEntity>(entityId);
			var c = SceneCenter.followTarget as IModelEntity;
			if (p == null || c == null)
			{
				return 0;
			}

			return (int) c.GetRelationTo(p);
		}

		[LuaNameSpace]
		public static long GetEntityFocus(long entityId, int type)
		{
			var hit = EntityManager.Find<IModelEntity>(entityId);
			if (hit == null)
			{
				return 0;
			}

			var target = hit.targets.Get((TargetType) type);
			if (target == null)
			{
				return 0;
			}

			return target.id;
		}
	}
}
