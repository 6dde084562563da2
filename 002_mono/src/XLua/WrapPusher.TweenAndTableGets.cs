/*
 * Converts several game, tween and UI value types between C# and a Lua state for the xLua bridge.
 * A value can be pushed onto the Lua stack, read back from a stack slot, or written in place over
 * a userdata already on the stack. Struct and enum values travel as typed userdata whose raw bytes
 * are written and read through PackUnpack or CopyByValue, and each is guarded by a per-type ID
 * field that the push methods resolve lazily. Enum pushes also keep a per-enum cache table in the
 * Lua registry, so a repeated int value returns the userdata made for it earlier. The
 * table-reading Get overloads build a value field by field by calling the Get overload that
 * matches each field's type, and a nested class's static constructor, triggered by a static field,
 * registers an Init callback with LuaEnv.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua
{ 
    public sealed partial class WrapPusher : ObjectTranslator
    {
        /// <summary>
        /// Writes val into the memory of an Action_TimeScale userdata already on the stack at
        /// index, so every Lua reference to that userdata sees the new value; nothing is pushed or
        /// popped.
        /// </summary>
        public void UpdategameaiclientAction_TimeScale(RealStatePtr L, int index, game.ai.client.Action_TimeScale val)
        {
            // Only a full userdata has a buffer that can be written in place; a table, number or
            // nil at index goes to the else branch, which throws with the Lua type it found.
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                // The type ID check stops a userdata tagged as another type from being overwritten
                // with bytes laid out for Action_TimeScale.
                if (LuaAPI.xlua_gettypeid(L, index) != gameaiclientAction_TimeScale_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_TimeScale");
                }
                // lua_touserdata gives the start of the userdata's memory block, and Pack writes
                // from offset 0 of it.
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_TimeScale ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }

        /// <summary>
        /// Pushes a new Action_Transform userdata, leaving the stack one slot higher; unlike the
        /// enum pushes below it keeps no cache, so two calls with equal values make two separate
        /// userdata.
        /// </summary>
        public void PushgameaiclientAction_Transform(RealStatePtr L, game.ai.client.Action_Transform val)
        {
            // -1 marks a type ID not yet resolved; the first push looks it up through getTypeId
            // and stores it in the shared field that the Get and Update overloads compare userdata
            // against.
            if (gameaiclientAction_Transform_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_Transform_TypeID = getTypeId(L, typeof(game.ai.client.Action_Transform), out is_first, LOGLEVEL.WARN);
            }
            // xlua_pushstruct allocates the userdata with the given size, tags it with the type ID
            // and leaves it on top of the stack; Pack then fills that buffer starting at offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 44, gameaiclientAction_Transform_TypeID);
            // If packing fails the exception is thrown while the newly allocated userdata is still
            // on the stack.
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_Transform ,value=" + val);
            }
        }

        /// <summary>
        /// Reads an Action_Transform from the slot at index in one of three forms: a userdata
        /// tagged with this type's ID, a Lua table of fields, or any other value handed to the
        /// caster registered for the type.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_Transform val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                // A userdata with a different type ID throws here instead of having its bytes read
                // as an Action_Transform.
                if (LuaAPI.xlua_gettypeid(L, index) != gameaiclientAction_Transform_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_Transform");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // On an unpack failure the method throws, so a caller never receives a partly read
                // value from this branch.
                if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_Transform");
                }
            }
            else if(type == LuaTypes.LUA_TTABLE)
            {
                // For a table, the PackUnpack overload that takes this translator reads val's
                // fields from the table at index.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // Anything else, such as nil or a number, goes to the caster that objectCasters
                // holds for Action_Transform, and its object result is cast back to the struct
                // type.
                val = (game.ai.client.Action_Transform)objectCasters.GetCaster(typeof(game.ai.client.Action_Transform))(L, index, null);
            }
        }

        /// <summary>
        /// Same in-place overwrite as the Action_TimeScale update, for Action_Transform userdata;
        /// the stack is left exactly as it was.
        /// </summary>
        public void UpdategameaiclientAction_Transform(RealStatePtr L, int index, game.ai.client.Action_Transform val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaiclientAction_Transform_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_Transform");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // Pack writes from offset 0 of the existing userdata; no new userdata is created.
                if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_Transform ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }

        /// <summary>
        /// Pushes an EasePathType value as a userdata holding its int value, reusing one cached
        /// userdata for each int value.
        /// </summary>
        public void PushpureutilstweenEasePathType(RealStatePtr L, pure.utils.tween.EasePathType val)
        {
            // The type ID and the cache table are set up together on the first push; the EnumRef
            // check sits inside this branch, so the cache is only created here.
            if (pureutilstweenEasePathType_TypeID == -1)
            {
                bool is_first;
                pureutilstweenEasePathType_TypeID = getTypeId(L, typeof(pure.utils.tween.EasePathType), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenEasePathType_EnumRef == -1)
                {
                    // LoadCSTable pushes the Lua-side table for the enum type, and luaL_ref pops
                    // it into the registry and returns the integer handle kept in the EnumRef
                    // field.
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.EasePathType));
                    pureutilstweenEasePathType_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            // xlua_tryget_cachedud looks up (int)val in the cache table; on a hit it pushes the
            // cached userdata and returns 1, so the early return has the same net effect as the
            // slow path: one value added to the stack.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenEasePathType_EnumRef) == 1) return;
            // Four bytes hold the enum as an int; the value is cast to int here and when unpacking
            // in Get, so both sides agree on the layout.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenEasePathType_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val))
            {
                throw new Exception("pack fail fail for pure.utils.tween.EasePathType ,value=" + val);
            }
            // Stack trace of the caching steps, with ud the new userdata: [ud], then getref gives
            // [ud, cache], then pushvalue gives [ud, cache, ud], then rawseti stores cache[val] =
            // ud and pops the copy to [ud, cache], then the pop leaves [ud].
            LuaAPI.lua_getref(L, pureutilstweenEasePathType_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            // rawseti bypasses metamethods on the cache table. Example: pushing a value whose int
            // is 2 twice makes a userdata and stores it at cache[2] on the first call, and on the
            // second call xlua_tryget_cachedud finds cache[2] and returns that same userdata.
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            // Removes only the cache table, so the pushed enum userdata stays on top for the
            // caller.
            LuaAPI.lua_pop(L, 1);
        }
        
        /// <summary>
        /// Reads an EasePathType: a userdata tagged with the enum's type ID is unpacked as an int
        /// and cast, and any other Lua value goes to the registered caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.EasePathType val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                // A userdata of another type ID throws here rather than having its first four
                // bytes read as this enum.
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenEasePathType_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.EasePathType");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int __gen_tmp;
                if (!CopyByValue.instance.UnPack(buff, 0, out __gen_tmp))
                {
                    throw new Exception("unpack fail for pure.utils.tween.EasePathType");
                }
                // The cast accepts any int, including one that matches no named member of the
                // enum.
                val = (pure.utils.tween.EasePathType)__gen_tmp;
            }
            else
            {
                // A Lua number, for example, takes this path through the caster registered for the
                // enum type.
                val = (pure.utils.tween.EasePathType)objectCasters.GetCaster(typeof(pure.utils.tween.EasePathType))(L, index, null);
            }
        }

        /// <summary>
        /// Writes the enum's int into the userdata at index in place; the cache table kept by the
        /// push method is not changed here.
        /// </summary>
        public void UpdatepureutilstweenEasePathType(RealStatePtr L, int index, pure.utils.tween.EasePathType val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenEasePathType_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.EasePathType");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!CopyByValue.instance.Pack(buff, 0, (int)val))
                {
                    throw new Exception("pack fail for pure.utils.tween.EasePathType ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }

        /// <summary>
        /// Same push-and-cache pattern as EasePathType, for TweenDirection, with its own type ID
        /// and registry handle, so each enum keeps a separate cache table.
        /// </summary>
        public void PushpureutilstweenTweenDirection(RealStatePtr L, pure.utils.tween.TweenDirection val)
        {
            if (pureutilstweenTweenDirection_TypeID == -1)
            {
                bool is_first;
                pureutilstweenTweenDirection_TypeID = getTypeId(L, typeof(pure.utils.tween.TweenDirection), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenTweenDirection_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.TweenDirection));
                    pureutilstweenTweenDirection_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            // A cache hit leaves the cached TweenDirection userdata on the stack and returns.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenTweenDirection_EnumRef) == 1) return;
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenTweenDirection_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val))
            {
                throw new Exception("pack fail fail for pure.utils.tween.TweenDirection ,value=" + val);
            }
            // Registers the new userdata under its int key and pops the cache table, leaving the
            // userdata on top.
            LuaAPI.lua_getref(L, pureutilstweenTweenDirection_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Same read as the EasePathType Get: a tagged userdata is unpacked as an int and cast, and
        /// any other value goes to the caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.TweenDirection val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenDirection_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenDirection");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int __gen_tmp;
                if (!CopyByValue.instance.UnPack(buff, 0, out __gen_tmp))
                {
                    throw new Exception("unpack fail for pure.utils.tween.TweenDirection");
                }
                val = (pure.utils.tween.TweenDirection)__gen_tmp;
            }
            else
            {
                val = (pure.utils.tween.TweenDirection)objectCasters.GetCaster(typeof(pure.utils.tween.TweenDirection))(L, index, null);
            }
        }

        /// <summary>
        /// Overwrites the int inside a TweenDirection userdata at index; a non-userdata or a wrong
        /// type ID throws.
        /// </summary>
        public void UpdatepureutilstweenTweenDirection(RealStatePtr L, int index, pure.utils.tween.TweenDirection val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenDirection_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenDirection");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!CopyByValue.instance.Pack(buff, 0, (int)val))
                {
                    throw new Exception("pack fail for pure.utils.tween.TweenDirection ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }

        /// <summary>
        /// TweenTargetMode uses the same lazy type ID, registry cache table and
        /// one-userdata-per-int pattern as the other enums here.
        /// </summary>
        public void PushpureutilstweenTweenTargetMode(RealStatePtr L, pure.utils.tween.TweenTargetMode val)
        {
            if (pureutilstweenTweenTargetMode_TypeID == -1)
            {
                bool is_first;
                pureutilstweenTweenTargetMode_TypeID = getTypeId(L, typeof(pure.utils.tween.TweenTargetMode), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenTweenTargetMode_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.TweenTargetMode));
                    pureutilstweenTweenTargetMode_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            // Returns early with the cached userdata pushed when this int value was pushed before.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenTweenTargetMode_EnumRef) == 1) return;
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenTweenTargetMode_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val))
            {
                throw new Exception("pack fail fail for pure.utils.tween.TweenTargetMode ,value=" + val);
            }
            // Same stack steps as the EasePathType push: store the new userdata in the cache under
            // its int, then pop the table.
            LuaAPI.lua_getref(L, pureutilstweenTweenTargetMode_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Reads a TweenTargetMode either by unpacking a tagged userdata as an int or through the
        /// registered caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.TweenTargetMode val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenTargetMode_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenTargetMode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int __gen_tmp;
                if (!CopyByValue.instance.UnPack(buff, 0, out __gen_tmp))
                {
                    throw new Exception("unpack fail for pure.utils.tween.TweenTargetMode");
                }
                val = (pure.utils.tween.TweenTargetMode)__gen_tmp;
            }
            else
            {
                val = (pure.utils.tween.TweenTargetMode)objectCasters.GetCaster(typeof(pure.utils.tween.TweenTargetMode))(L, index, null);
            }
        }

        /// <summary>
        /// Writes the TweenTargetMode int into the userdata at index in place, leaving the stack as
        /// it was.
        /// </summary>
        public void UpdatepureutilstweenTweenTargetMode(RealStatePtr L, int index, pure.utils.tween.TweenTargetMode val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenTargetMode_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenTargetMode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!CopyByValue.instance.Pack(buff, 0, (int)val))
                {
                    throw new Exception("pack fail for pure.utils.tween.TweenTargetMode ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }

        /// <summary>
        /// Same cached enum push for NumberChangeMode, an enum nested in NumberField_Dll; its field
        /// names are built from the type path with the dots removed.
        /// </summary>
        public void PushpureuiNumberField_DllNumberChangeMode(RealStatePtr L, pure.ui.NumberField_Dll.NumberChangeMode val)
        {
            if (pureuiNumberField_DllNumberChangeMode_TypeID == -1)
            {
                bool is_first;
                pureuiNumberField_DllNumberChangeMode_TypeID = getTypeId(L, typeof(pure.ui.NumberField_Dll.NumberChangeMode), out is_first, LOGLEVEL.WARN);
                if (pureuiNumberField_DllNumberChangeMode_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.ui.NumberField_Dll.NumberChangeMode));
                    pureuiNumberField_DllNumberChangeMode_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            // A cache hit pushes the userdata already stored for this int value and returns.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureuiNumberField_DllNumberChangeMode_EnumRef) == 1) return;
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureuiNumberField_DllNumberChangeMode_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val))
            {
                throw new Exception("pack fail fail for pure.ui.NumberField_Dll.NumberChangeMode ,value=" + val);
            }
            LuaAPI.lua_getref(L, pureuiNumberField_DllNumberChangeMode_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Reads a NumberChangeMode from a tagged userdata as an int, or through the caster for any
        /// other Lua value.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.ui.NumberField_Dll.NumberChangeMode val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureuiNumberField_DllNumberChangeMode_TypeID)
                {
                    throw new Exception("invalid userdata for pure.ui.NumberField_Dll.NumberChangeMode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int __gen_tmp;
                if (!CopyByValue.instance.UnPack(buff, 0, out __gen_tmp))
                {
                    throw new Exception("unpack fail for pure.ui.NumberField_Dll.NumberChangeMode");
                }
                val = (pure.ui.NumberField_Dll.NumberChangeMode)__gen_tmp;
            }
            else
            {
                val = (pure.ui.NumberField_Dll.NumberChangeMode)objectCasters.GetCaster(typeof(pure.ui.NumberField_Dll.NumberChangeMode))(L, index, null);
            }
        }

        /// <summary>
        /// Overwrites the NumberChangeMode int in place; userdata of another type ID and
        /// non-userdata values both throw.
        /// </summary>
        public void UpdatepureuiNumberField_DllNumberChangeMode(RealStatePtr L, int index, pure.ui.NumberField_Dll.NumberChangeMode val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureuiNumberField_DllNumberChangeMode_TypeID)
                {
                    throw new Exception("invalid userdata for pure.ui.NumberField_Dll.NumberChangeMode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!CopyByValue.instance.Pack(buff, 0, (int)val))
                {
                    throw new Exception("pack fail for pure.ui.NumberField_Dll.NumberChangeMode ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }

        /// <summary>
        /// Reads an Action_NpcTombStone: a userdata is taken as the C# object behind it, a table is
        /// read key by key, and any other Lua type throws.
        /// </summary>
        public void Get(RealStatePtr L, int index, out dorlabex.ai.Action_NpcTombStone val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                // This branch has no type ID check; the cast is what rejects a userdata holding an
                // object of another type.
                val = (dorlabex.ai.Action_NpcTombStone)FastGetCSObj(L, index);
                return;
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                // Starting from default means any field whose LoadField call returns false keeps
                // its default value; for example, a table holding only id fills just val.id.
                val = default(dorlabex.ai.Action_NpcTombStone);
                // The pop after each field brings the stack back to top before the next field is
                // loaded, so a relative (negative) index keeps pointing at the same table
                // throughout.
                int top = LuaAPI.lua_gettop(L);
                // The pop after each if runs either way, so the stack stays balanced only if
                // LoadField pushes exactly one value whether it returns true or false; that value
                // sits at top + 1, the slot the nested Get reads.
                if (Utils.LoadField(L, index, "id"))
                {
                    // Overload resolution picks the Get that matches the field's type, so a
                    // struct-typed field is read by its own table or userdata reader.
                    Get(L, top + 1, out val.id);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "prefab"))
                {
                    Get(L, top + 1, out val.prefab);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "action"))
                {
                    Get(L, top + 1, out val.action);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "duetime"))
                {
                    Get(L, top + 1, out val.duetime);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "label"))
                {
                    Get(L, top + 1, out val.label);
                }
                LuaAPI.lua_pop(L, 1);
                // After the last pop the stack is back at top, with the table at index left in
                // place.
                return;
            }
            // Reached for nil, numbers, strings and any other Lua type that is neither userdata
            // nor table.
            throw new Exception("can not cast " + type + " to " + typeof(dorlabex.ai.Action_NpcTombStone));
        }

        
        /// <summary>
        /// Reads a SightData the same way: the object behind a userdata, or six keys read from a
        /// table into a default value.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.mono.range.SightData val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                val = (game.mono.range.SightData)FastGetCSObj(L, index);
                return;
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                // Keys missing from the table leave type, radius, angle, thickness, rotate or
                // offset at their defaults.
                val = default(game.mono.range.SightData);
                int top = LuaAPI.lua_gettop(L);
                if (Utils.LoadField(L, index, "type"))
                {
                    Get(L, top + 1, out val.type);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "radius"))
                {
                    Get(L, top + 1, out val.radius);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "angle"))
                {
                    Get(L, top + 1, out val.angle);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "thickness"))
                {
                    Get(L, top + 1, out val.thickness);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "rotate"))
                {
                    Get(L, top + 1, out val.rotate);
                }
                LuaAPI.lua_pop(L, 1);
                // offset is read by whichever Get overload matches its type, which may itself read
                // a nested table.
                if (Utils.LoadField(L, index, "offset"))
                {
                    Get(L, top + 1, out val.offset);
                }
                LuaAPI.lua_pop(L, 1);
                return;
            }
            throw new Exception("can not cast " + type + " to " + typeof(game.mono.range.SightData));
        }
        
        
        /// <summary>
        /// Reads a DamageCalc from a userdata's C# object or from a table with up to thirteen keys,
        /// each read at top + 1 and popped before the next.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.machine.vo.DamageCalc val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                val = (game.ai.machine.vo.DamageCalc)FastGetCSObj(L, index);
                return;
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                // Fields whose key is not loaded keep default values; keys match only their exact
                // spelling, so a table entry must be named ceoffMode to fill that field.
                val = default(game.ai.machine.vo.DamageCalc);
                int top = LuaAPI.lua_gettop(L);
                // Each key is read and popped in turn, so the stack returns to top between fields.
                if (Utils.LoadField(L, index, "moveIndex"))
                {
                    Get(L, top + 1, out val.moveIndex);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "scope"))
                {
                    Get(L, top + 1, out val.scope);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "elementMode"))
                {
                    Get(L, top + 1, out val.elementMode);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "rangeMode"))
                {
                    Get(L, top + 1, out val.rangeMode);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "ceoffMode"))
                {
                    Get(L, top + 1, out val.ceoffMode);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "weaponMode"))
                {
                    Get(L, top + 1, out val.weaponMode);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "attackAngle"))
                {
                    Get(L, top + 1, out val.attackAngle);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "hitQty"))
                {
                    Get(L, top + 1, out val.hitQty);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "totalHitQty"))
                {
                    Get(L, top + 1, out val.totalHitQty);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "fxIndex"))
                {
                    Get(L, top + 1, out val.fxIndex);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "shield"))
                {
                    Get(L, top + 1, out val.shield);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "pushDistance"))
                {
                    Get(L, top + 1, out val.pushDistance);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "targetOnAir"))
                {
                    Get(L, top + 1, out val.targetOnAir);
                }
                LuaAPI.lua_pop(L, 1);
                // The stack is back at the height recorded in top, with only the source table
                // remaining at index.
                return;
            }
            // Any Lua type other than userdata or table throws with the type it found.
            throw new Exception("can not cast " + type + " to " + typeof(game.ai.machine.vo.DamageCalc));
        }
        
        
        /// <summary>
        /// Reads an Action_BulletLighten from a userdata's C# object or from a table of nine keys
        /// read in order onto a default value.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BulletLighten val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                val = (game.ai.client.Action_BulletLighten)FastGetCSObj(L, index);
                return;
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                // Any of id, frame, time, owner, bind, sideA, boneA, sideB or boneB whose key is
                // not loaded stays at its default.
                val = default(game.ai.client.Action_BulletLighten);
                int top = LuaAPI.lua_gettop(L);
                if (Utils.LoadField(L, index, "id"))
                {
                    Get(L, top + 1, out val.id);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "frame"))
                {
                    Get(L, top + 1, out val.frame);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "time"))
                {
                    Get(L, top + 1, out val.time);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "owner"))
                {
                    // owner and bind are filled by the Get overloads that match their field types,
                    // the same way as the plain fields.
                    Get(L, top + 1, out val.owner);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "bind"))
                {
                    Get(L, top + 1, out val.bind);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "sideA"))
                {
                    Get(L, top + 1, out val.sideA);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "boneA"))
                {
                    Get(L, top + 1, out val.boneA);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "sideB"))
                {
                    Get(L, top + 1, out val.sideB);
                }
                LuaAPI.lua_pop(L, 1);
                if (Utils.LoadField(L, index, "boneB"))
                {
                    Get(L, top + 1, out val.boneB);
                }
                LuaAPI.lua_pop(L, 1);
                return;
            }
            // The message names both the Lua type found and the target C# type.
            throw new Exception("can not cast " + type + " to " + typeof(game.ai.client.Action_BulletLighten));
        }

        /// <summary>
        /// Initialising this static field when WrapPusher's static fields are set up runs the
        /// nested class's static constructor first, so the registration below happens without any
        /// other code touching the nested class.
        /// </summary>
        static IniterAdderdlaiAction_DisplayPrefab s_IniterAdderdlaiAction_DisplayPrefab_dumb_obj = new IniterAdderdlaiAction_DisplayPrefab();
        private partial class IniterAdderdlaiAction_DisplayPrefab
        {
            /// <summary>
            /// The static constructor runs once, before the first instance is created.
            /// </summary>
            static IniterAdderdlaiAction_DisplayPrefab()
            {
                // Passes this class's Init method to LuaEnv.AddIniter as an initialisation
                // callback.
                LuaEnv.AddIniter(Init);
            }
        }
    }
}
