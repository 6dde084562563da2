using System;
using System.Collections.Generic;
using XLua;
namespace XLua.CSObjectWrap
{
    public class XLua_Gen_Initer_Register__
	{
        
        /// <summary>
        /// Core engine value and object types come first, then the game's UI, scene, data and
        /// server-bridge types. DelayWrapLoader only stores the register delegate for a type; the
        /// generated __Register runs the first time Lua touches that type. A type that never
        /// appears in a script therefore costs nothing beyond this table entry.
        /// </summary>
        static void wrapInit0(LuaEnv luaenv, ObjectTranslator translator)
		{
		}
		
        static void wrapInit1(LuaEnv luaenv, ObjectTranslator translator)
		{
			translator.DelayWrapLoader(typeof(dorlabex.ai.Action_SkillName), dlaiAction_SkillNameWrap.__Register);
		}
		
        static void wrapInit2(LuaEnv luaenv, ObjectTranslator translator)
		{
			translator.DelayWrapLoader(typeof(game.scene.SceneSpecialMode), gamesceneSceneSpecialModeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.HostTaskManager), gameaimachineHostTaskManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.OperationCode), gameaientityOperationCodeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.OperationSource), gameaientityOperationSourceWrap.__Register);
		}
		
        static void wrapInit3(LuaEnv luaenv, ObjectTranslator translator)
		{
		}
		
		
		/// <summary>
		/// Called once per LuaEnv through the initer list. It registers every delayed wrap loader
		/// first and then the interface bridge creators. Both kinds of call only fill lookup tables
		/// keyed by Type; no wrap code runs here, so startup cost grows with the number of entries,
		/// not with the size of the wrapped types.
		/// </summary>
		static void Init(LuaEnv luaenv, ObjectTranslator translator)
		{
            
			
			// The four wrapInit groups run in sequence and only split one long registration list
			// into smaller methods. Since each entry is keyed by its own Type, the grouping and
			// the order between groups carry no meaning. A new type can go into any group, or into
			// a new wrapInitN that is also called from here.
			wrapInit0(luaenv, translator);
			
			
			wrapInit1(luaenv, translator);
			
			
			wrapInit2(luaenv, translator);
			
			
			wrapInit3(luaenv, translator);
			
			
			
			
		}
		
		/// <summary>
		/// Static constructor: runs once, before the first use of this type, and hooks Init into
		/// every LuaEnv created from then on. Touching any static member of this
		/// class is enough to trigger it, so nothing else needs to call it explicitly.
		/// </summary>
		static XLua_Gen_Initer_Register__()
		{
		    // AddIniter only records the delegate; Init itself runs later, once per LuaEnv, with
		    // that environment's own ObjectTranslator. Each environment therefore gets its own
		    // table of delayed loaders and bridge creators, and registrations made for one
		    // environment never leak into another.
		    XLua.LuaEnv.AddIniter(Init);
		}
		
	}
	
    
    
    
}
