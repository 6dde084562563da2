/*
 * Forwards field events (regions, secure areas, bosses, guild siege) from C# to functions of the
 * Lua table field_center. Every public call except GuildSiegeCollectFinish first runs
 * ensure_manager. That method looks the table up once and caches its function bridges in static
 * fields. clear_lua, hooked to LuaManager.onPreReload, disposes the table so that the next call
 * binds again after a Lua reload.
 */
using pure.stateMachine;

using dorlabex.entity;
using dorlabex.ai.machine;

using pure.lua;
using pure.utils;

namespace dorlabex.ai.lua {
    public static  class BridgeLuaFieldManager {
        /// <summary>
        /// Removing before adding keeps clear_lua registered on the event only once.
        /// </summary>
        static BridgeLuaFieldManager() {
            LuaManager.onPreReload -= clear_lua;
            LuaManager.onPreReload += clear_lua;
        }
        
        static void clear_lua() {
            // Only the table is disposed and nulled. The cached functions stay until
            // ensure_manager rebinds them on the next call.
            if (tb) {
                tb.Dispose();
                tb = null;
            }
        }
        
        private static XLua.LuaFunction enter_region;
        private static XLua.LuaFunction exit_region;

        private static XLua.LuaFunction enter_secure;
        private static XLua.LuaFunction exit_secure;

        private static XLua.LuaFunction enter_boss;
        private static XLua.LuaFunction exit_boss;
        
        private static XLua.LuaFunction guild_siege_collect;
        private static XLua.LuaFunction guild_siege_getstatus;

        private static XLua.LuaTable tb;

        private static void ensure_manager() {
            // A live table means the bindings are already cached. If field_center cannot be found,
            // the method returns and the function fields keep whatever they held before.
            if (tb) return;
            if (!LuaManager.TryGet("field_center", out tb)) {
                return;
            }
            
            LuaManager.GetBridge(tb, "enterRegion", out enter_region);
            LuaManager.GetBridge(tb, "exitRegion", out exit_region);
            LuaManager.GetBridge(tb, "enterSecure", out enter_secure);
            LuaManager.GetBridge(tb, "exitSecure", out exit_secure);
            LuaManager.GetBridge(tb, "enterBoss", out enter_boss);
            LuaManager.GetBridge(tb, "exitBoss", out exit_boss);
            LuaManager.GetBridge(tb, "guildSiegeCollect", out guild_siege_collect);
            LuaManager.GetBridge(tb, "getGuildSiegeStatus", out guild_siege_getstatus);
        }

        public static void PlayerEnterRegion(long id) {
            ensure_manager();
            enter_region.Action(id);
        }
        public static void PlayerExitRegion(long id) {
            ensure_manager();
            exit_region.Action(id);
        }
        public static void EnterSecure() {
            ensure_manager();
            enter_secure.Action();
        }
        public static void ExitSecure() {
            ensure_manager();
            exit_secure.Action();
        }
        public static void EnterBoss(long bossId) {
            ensure_manager();
            enter_boss.Action(bossId);
        }

        public static void ExitBoss(long bossId) {
            ensure_manager();
            exit_boss.Action(bossId);
        }
        /// <summary>
        /// This method skips ensure_manager, so it returns 2 until some other bridge call has bound
        /// the table.
        /// </summary>
        public static int GuildSiegeCollectFinish(long id, float time) {
            if (guild_siege_collect != null) {
                return guild_siege_collect.Func<long, float, int>(id, time);
            }
            return 2;
        }
        
        public static int GetGuildSigeStatus() {
            // Like the other calls, this one binds the Lua table first.
            ensure_manager();
            return guild_siege_getstatus.Func<int>();
        }
    }
}
