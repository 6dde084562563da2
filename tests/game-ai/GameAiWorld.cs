using System.Collections.Generic;
using System.Text;
using game.ai.entity;
using game.lua;
using game.mono.data;
using game.mono.data.npc;
using game.manager;
using game.scene;
using pure.lua;
using UnityEngine;
using XLua;

namespace tests.game_ai
{
    /// A scene for the entities to live in, as Lua's scene data gives it, entities made the way Lua
    /// makes them, and the script modules the bridges require, served to LuaManager's env.
    static class GameAiWorld
    {
        class SceneData : ISceneData
        {
            public long id { get; set; }
            public int placeId => 1;
            public int sceneType => 0;
            public string file => "test_scene";
            public string extraFile => null;
            public string machine => null;
        }

        static readonly Dictionary<string, string> s_modules = new Dictionary<string, string>
        {
            // records what C# pushes to the buff script
            ["BridgeCallBuff"] = @"local M = { log = {} }
function M.setBuffMode(id, mode) M.log[#M.log + 1] = 'mode ' .. mode end
function M.setSightMask(id, on) M.log[#M.log + 1] = 'mask ' .. tostring(on) end
function M.setSlotLock(id, slots) M.log[#M.log + 1] = 'slots ' .. slots end
return M",
            // keeps the last operations the scene input handed on
            ["bridge_notify"] = @"local M = {}
function M.notify_operation(list, changed) M.last = list M.changed = changed end
return M",
            // the Lua side of skills: notes the casts that start and end
            ["skill_bridge"] = @"local M = {}
function M.startFire(id, skill, time) M.started = id end
function M.onFireDone(id, skill) M.done = id end
return M",
            // the Lua side of the entity bridge: property values kept per id, counting the reads
            ["BridgeCallLua"] = @"local M = { reads = 0, values = {}, npcs = {} }
function M.getProperty(id, p) M.reads = M.reads + 1 return M.values[p] or 0 end
function M.createNpc(npcId, id) M.npcs[#M.npcs + 1] = id return true end
return M",
        };

        static LuaEnv s_served;

        public static LuaEnv Lua()
        {
            LuaManager.Init();
            var env = LuaManager.luaState;
            if (s_served != env)
            {
                s_served = env;
                env.AddLoader((ref string name) =>
                    s_modules.TryGetValue(name, out var code) ? Encoding.UTF8.GetBytes(code) : null);
            }
            return env;
        }

        /// One more module served beside these.
        public static void Serve(string name, string code) => s_modules[name] = code;

        /// A module the bridges required, as C# sees it.
        public static LuaTable Module(string name)
        {
            Lua();
            return LuaManager.Require<LuaTable>(name);
        }

        public static void EnsureScene()
        {
            Lua();
            if (SceneManager.ready) return;
            if (SceneManager.current == null) SceneManager.current = new SceneEntity(new SceneData());
            SceneManager.CallSceneLoaded();
        }

        /// One logic frame as HotfixTicker runs it: the main-thread heap, then the entities.
        public static void Frame(double now)
        {
            EntityManager.mainThread.Execute(now);
            EntityManager.Update(now);
        }

        public class Npc : NpcInstance_Dll { }
        public class NpcData : NpcData_Dll { }
        public class Physic : PhysicData_Dll { }

        /// An NPC placed in the scene, started with it and made when Lua asks for its instance.
        public static IModelEntity CreateNpc(long id, Vector3 position, Relation relation, System.Action<Npc> setup = null)
        {
            EnsureScene();
            var go = new GameObject("npc" + id);
            go.transform.position = position;
            var npc = go.AddComponent<Npc>();
            npc.id = id;
            npc.npcData = go.AddComponent<NpcData>();
            npc.npcData.relation = relation;
            npc.physicData = go.AddComponent<Physic>();
            setup?.Invoke(npc);
            npc.OnSceneStart();
            BridgeCallEntity.CreateNpcInstance(id);
            return EntityManager.Find<IModelEntity>(id);
        }

        public static IModelEntity Create(long id)
        {
            EnsureScene();
            BridgeCallEntity.Create(id);
            return EntityManager.Find<IModelEntity>(id);
        }
    }
}
