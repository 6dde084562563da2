/*
 * Lets Lua set a start time for an arena. Before that time every pair of entities gets no
 * relation; from then on every pair counts as enemies.
 */
using UnityEngine;
using game.ai.entity;
using XLua;
using pure.lua;
using game.manager;
using game.lua;

namespace dorlabex.server
{
	/// <summary>
	/// Lua-facing entry point that forwards to the arena registered in Awake and does nothing while
	/// none exists.
	/// </summary>
	[LuaCallCSharp, LuaNameSpace]
	public static class BridgeFieldArena
	{
		internal static BattleFieldArena instance;
		[LuaNameSpace]
		public static void Start(double val)
		{
			if (instance)
			{
				instance.StartField(val);

			}
		}
	}
	 
    public class BattleFieldArena : MonoBehaviour, ISceneRelationModifier
    {
	    double _startTime;

	    /// <summary>
	    /// Always answers (returns true), comparing BridgeCallLua.GetSystemTime with the start time
	    /// passed from Lua.
	    /// </summary>
	    bool ISceneRelationModifier.GetRelation(IModelEntity a, IModelEntity b, out Relation relation)
	    {
		    double now = BridgeCallLua.GetSystemTime();

		    if (now < _startTime)
		    {
			    relation = Relation.None;
			    return true;
		    }

		    relation = Relation.Enemy;
		    return true;
	    }

        internal void StartField(double t)
        {
	        _startTime = t;
        }
        
        void Awake()
        {
	        SceneCenter.relationModifier = this;

	        BridgeFieldArena.instance = this;
        }

        /// <summary>
        /// Clears each registration only if it still points at this arena, so a newer arena is not
        /// unregistered.
        /// </summary>
        void OnDestroy()
        {
	        var m = (ISceneRelationModifier) this;

	        if (SceneCenter.relationModifier == m)
	        {
		        SceneCenter.relationModifier = null;
	        }
	        
	        if (BridgeFieldArena.instance == this)
	        {
		        BridgeFieldArena.instance = null;
	        }
        }
    }
}
