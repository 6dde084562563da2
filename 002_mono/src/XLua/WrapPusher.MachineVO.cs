/*
 * Converts three game enums and seven game structs between C# and the xLua stack without boxing.
 * Each type gets a Push method, a Get overload and an Update method. Push copies the value's bytes
 * into a new userdata tagged with a type id. For enums, Push also caches one userdata per integer
 * value in a Lua table kept through a registry reference, so repeated pushes of one value return
 * the same userdata. Get reads a value back from tagged userdata, from a Lua table (structs only)
 * or through the type's caster, and Update rewrites an existing userdata's bytes in place. The
 * type-id and enum-reference fields are shared state that the Push methods fill on first use,
 * replacing -1.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;


namespace XLua
{
    public sealed partial class WrapPusher : ObjectTranslator
    {
        /// <summary>
        /// Pushes val as a 4-byte userdata holding its int value, or reuses the userdata cached for
        /// that value, leaving exactly one new value on the stack on either path.
        /// </summary>
        public void PushgamesceneSceneSpecialMode(IntPtr L, game.scene.SceneSpecialMode val)
        {
            // -1 means the type id has not been fetched; the enum table is loaded only inside this
            // block, so the first push of the enum sets both fields.
            if (gamesceneSceneSpecialMode_TypeID == -1)
            {
                bool is_first;
                // getTypeId returns the tag this translator uses for the enum type; Get and Update
                // compare userdata tags against this same field, so they recognise only userdata
                // made here.
                gamesceneSceneSpecialMode_TypeID = getTypeId(L, typeof(game.scene.SceneSpecialMode), out is_first);
                // The reference is checked separately so an already stored table is not loaded and
                // referenced a second time.
                if(gamesceneSceneSpecialMode_EnumRef == -1)
                {
                    // LoadCSTable pushes the Lua-side table for the enum type; luaL_ref pops it
                    // into the registry, restoring the stack height while the returned reference
                    // keeps the table alive.
                    Utils.LoadCSTable(L, typeof(game.scene.SceneSpecialMode));
                    gamesceneSceneSpecialMode_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            
            // Looks up key (int)val in the enum table; a result of 1 means the cached userdata is
            // already pushed. For example, once a first push of value 3 stores table[3], every
            // later push of 3 returns here with that same userdata.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, gamesceneSceneSpecialMode_EnumRef) == 1)
            {
                return;
            }
    
            // Allocates and pushes a 4-byte userdata tagged with the type id; buff points at its
            // raw memory, and the enum is stored as its underlying int at offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, gamesceneSceneSpecialMode_TypeID);
            // If packing fails, the exception leaves the new unfilled userdata on the stack and
            // nothing is added to the cache.
            if(!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for game.scene.SceneSpecialMode ,value=" + val.ToString());
            }
            // Stack trace: [ud], then getref gives [ud, table], pushvalue gives [ud, table, ud],
            // rawseti stores table[val] = ud and pops the copy, and pop removes the table, leaving
            // [ud] as the result.
            LuaAPI.lua_getref(L, gamesceneSceneSpecialMode_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            // The key is widened from int to Int64 with its sign kept, so a value of -2 is cached
            // under key -2, the same key the lookup above uses.
            LuaAPI.xlua_rawseti(L, -2, (Int64)(int)val);
            LuaAPI.lua_pop(L, 1);
        }
    
        /// <summary>
        /// Reads the enum at stack slot index: a userdata must carry this enum's type id, and any
        /// other Lua value is handed to the caster registered for the type.
        /// </summary>
        public void Get(IntPtr L, int index, out game.scene.SceneSpecialMode val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                // Rejecting a different tag keeps another type's bytes from being read as this
                // enum's int.
                if (LuaAPI.xlua_gettypeid(L, index) != gamesceneSceneSpecialMode_TypeID)
                {
                    throw new Exception("invalid userdata for game.scene.SceneSpecialMode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int val_tmp;
                // The raw int is unpacked first and cast afterwards, so an int that matches no
                // named member still comes back unchanged as that enum value.
                if(!CopyByValue.instance.UnPack(buff, 0, out val_tmp)) {
                    throw new Exception("unpack fail for game.scene.SceneSpecialMode");
                }
                val = (game.scene.SceneSpecialMode)val_tmp;
            }
            else
            {
                // The caster returns object, which is unboxed to the enum here; a null result
                // would make this cast throw.
                val = (game.scene.SceneSpecialMode)objectCasters.GetCaster(typeof(game.scene.SceneSpecialMode))(L, index, null);
            }
        }
    
        /// <summary>
        /// Overwrites the int inside an existing userdata at index in place, so every Lua reference
        /// to that userdata sees the new value; nothing is pushed or popped.
        /// </summary>
        public void UpdategamesceneSceneSpecialMode(IntPtr L, int index, game.scene.SceneSpecialMode val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gamesceneSceneSpecialMode_TypeID)
                {
                    throw new Exception("invalid userdata for game.scene.SceneSpecialMode");
                }
                // lua_touserdata gives the same memory Push filled, so Pack at offset 0 replaces
                // the old int.
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                    throw new Exception("pack fail for game.scene.SceneSpecialMode ,value=" + val.ToString());
                }
            }
            else
            {
                // Only userdata can be changed in place; a number, table or nil at index raises
                // this exception, with the Lua type in the message.
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
    
        /// <summary>
        /// Structs are not cached: each call allocates a fresh 8-byte userdata, so two pushes of
        /// equal values give two distinct Lua objects.
        /// </summary>
        public void PushgameaipersonalityNpcPropertyUnit(IntPtr L, game.ai.personality.NpcPropertyUnit val)
        {
            // Only the type id is set up lazily here, since structs have no per-value table.
            if (gameaipersonalityNpcPropertyUnit_TypeID == -1)
            {
                bool is_first;
                gameaipersonalityNpcPropertyUnit_TypeID = getTypeId(L, typeof(game.ai.personality.NpcPropertyUnit), out is_first);
            }
            
            // 8 is the byte size of the buffer; PackUnpack.Pack writes the struct's fields into it
            // starting at offset 0, so this size has to cover what Pack writes for the type.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 8, gameaipersonalityNpcPropertyUnit_TypeID);
            // A false return from Pack becomes an exception, leaving the partly written userdata
            // on the stack.
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.personality.NpcPropertyUnit ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Accepts three forms: userdata tagged with this struct's id, a plain Lua table, or any
        /// other value through the type's caster.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.personality.NpcPropertyUnit val)
        {
            // The Lua type is read once and reused for both branch tests.
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                // Userdata of any other type, including one of the other structs handled here, is
                // rejected instead of being read with this struct's layout.
                if (LuaAPI.xlua_gettypeid(L, index) != gameaipersonalityNpcPropertyUnit_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.personality.NpcPropertyUnit");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // The userdata branch copies bytes straight out of the buffer, the reverse of what
                // Push wrote at the same offset.
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.personality.NpcPropertyUnit");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // A table is read by the table overload of PackUnpack.UnPack, which receives this
                // translator so the table's values can be converted to the struct's field types.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // Every other Lua type falls through to the caster for this struct, and its object
                // result is unboxed.
                val = (game.ai.personality.NpcPropertyUnit)objectCasters.GetCaster(typeof(game.ai.personality.NpcPropertyUnit))(L, index, null);
            }
        }
    
        /// <summary>
        /// Rewrites an existing userdata's bytes in place; unlike Get, a Lua table is not accepted
        /// here and raises the exception below.
        /// </summary>
        public void UpdategameaipersonalityNpcPropertyUnit(IntPtr L, int index, game.ai.personality.NpcPropertyUnit val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaipersonalityNpcPropertyUnit_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.personality.NpcPropertyUnit");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // The value is packed at offset 0 into the existing buffer, which Push sized to 8
                // bytes for this type.
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.personality.NpcPropertyUnit ,value=" + val.ToString());
                }
            }
            else
            {
                // Any non-userdata value at index, table included, ends up here.
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Same steps as the other struct pushers, with a 44-byte buffer, the largest in this set;
        /// a new userdata is created on every call.
        /// </summary>
        public void PushgameaimachineAttackSkillMessage(IntPtr L, game.ai.machine.AttackSkillMessage val)
        {
            if (gameaimachineAttackSkillMessage_TypeID == -1)
            {
                bool is_first;
                gameaimachineAttackSkillMessage_TypeID = getTypeId(L, typeof(game.ai.machine.AttackSkillMessage), out is_first);
            }
            
            // The 44 passed here is the byte size PackUnpack.Pack fills for this type from offset
            // 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 44, gameaimachineAttackSkillMessage_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.AttackSkillMessage ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Reads the struct from tagged userdata, from a Lua table through the table overload, or
        /// from any other value through the caster.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.AttackSkillMessage val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                // The check uses the id that Push stores, so only userdata made for this struct
                // passes.
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachineAttackSkillMessage_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.AttackSkillMessage");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.AttackSkillMessage");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // The table path converts through this translator instead of copying raw bytes.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.AttackSkillMessage)objectCasters.GetCaster(typeof(game.ai.machine.AttackSkillMessage))(L, index, null);
            }
        }
    
        /// <summary>
        /// Writes val into the userdata at index without pushing anything, so Lua code holding that
        /// userdata sees the change.
        /// </summary>
        public void UpdategameaimachineAttackSkillMessage(IntPtr L, int index, game.ai.machine.AttackSkillMessage val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachineAttackSkillMessage_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.AttackSkillMessage");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // Pack writes at offset 0 into the buffer that Push sized for this type.
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.AttackSkillMessage ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Pushes a new 16-byte userdata for the value; no per-value cache is kept, so each push
        /// yields a separate Lua object.
        /// </summary>
        public void PushgameaimachinevoAnimVO(IntPtr L, game.ai.machine.vo.AnimVO val)
        {
            if (gameaimachinevoAnimVO_TypeID == -1)
            {
                bool is_first;
                gameaimachinevoAnimVO_TypeID = getTypeId(L, typeof(game.ai.machine.vo.AnimVO), out is_first);
            }
            
            // 16 bytes is the buffer size for this struct, which Pack fills starting at offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 16, gameaimachinevoAnimVO_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.vo.AnimVO ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Three accepted forms, tested in order: tagged userdata, then Lua table, then the caster
        /// for every other type.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.vo.AnimVO val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoAnimVO_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.AnimVO");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // UnPack reads back the bytes that Push or Update wrote at offset 0.
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.vo.AnimVO");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // The table overload reads the struct from a table built on the Lua side, using
                // this translator for the values.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.vo.AnimVO)objectCasters.GetCaster(typeof(game.ai.machine.vo.AnimVO))(L, index, null);
            }
        }
    
        /// <summary>
        /// Changes the userdata at index in place; any other Lua type, tables included, is refused.
        /// </summary>
        public void UpdategameaimachinevoAnimVO(IntPtr L, int index, game.ai.machine.vo.AnimVO val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoAnimVO_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.AnimVO");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // A failed Pack raises an exception that carries the value's ToString text.
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.vo.AnimVO ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Uses the same steps as the other struct pushers, with a 16-byte buffer and its own
        /// lazily fetched type id.
        /// </summary>
        public void PushgameaimachinevoComboVO(IntPtr L, game.ai.machine.vo.ComboVO val)
        {
            if (gameaimachinevoComboVO_TypeID == -1)
            {
                bool is_first;
                gameaimachinevoComboVO_TypeID = getTypeId(L, typeof(game.ai.machine.vo.ComboVO), out is_first);
            }
            
            // The 16 given here is the buffer size Pack fills for this type from offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 16, gameaimachinevoComboVO_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.vo.ComboVO ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Tagged userdata is unpacked byte-wise; a table goes through the table overload, and
        /// anything else through the caster.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.vo.ComboVO val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoComboVO_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.ComboVO");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.vo.ComboVO");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // Table input takes this path, since a table has no tagged buffer to read.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.vo.ComboVO)objectCasters.GetCaster(typeof(game.ai.machine.vo.ComboVO))(L, index, null);
            }
        }
    
        /// <summary>
        /// In-place rewrite of a userdata's bytes; it throws for any other Lua type at index.
        /// </summary>
        public void UpdategameaimachinevoComboVO(IntPtr L, int index, game.ai.machine.vo.ComboVO val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoComboVO_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.ComboVO");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.vo.ComboVO ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Allocates a new 8-byte userdata for every push; the type id is fetched on the first call
        /// and reused afterwards.
        /// </summary>
        public void PushgameaimachinevoFightResult(IntPtr L, game.ai.machine.vo.FightResult val)
        {
            if (gameaimachinevoFightResult_TypeID == -1)
            {
                bool is_first;
                gameaimachinevoFightResult_TypeID = getTypeId(L, typeof(game.ai.machine.vo.FightResult), out is_first);
            }
            
            // 8 bytes is the buffer size for this struct, and Pack writes into it from offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 8, gameaimachinevoFightResult_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.vo.FightResult ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Accepts tagged userdata, a Lua table, or any value the type's caster can turn into this
        /// struct.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.vo.FightResult val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                // A userdata tagged for another type throws here instead of being read with this
                // layout.
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoFightResult_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.FightResult");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.vo.FightResult");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // The table path builds the value field by field through this translator.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.vo.FightResult)objectCasters.GetCaster(typeof(game.ai.machine.vo.FightResult))(L, index, null);
            }
        }
    
        /// <summary>
        /// Writes into an existing userdata only, so the value is changed for every Lua holder of
        /// it.
        /// </summary>
        public void UpdategameaimachinevoFightResult(IntPtr L, int index, game.ai.machine.vo.FightResult val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoFightResult_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.FightResult");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.vo.FightResult ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Pushes a new 28-byte userdata, sized for what Pack writes for this struct.
        /// </summary>
        public void PushgameaimachinevoFxBuffVO(IntPtr L, game.ai.machine.vo.FxBuffVO val)
        {
            if (gameaimachinevoFxBuffVO_TypeID == -1)
            {
                bool is_first;
                gameaimachinevoFxBuffVO_TypeID = getTypeId(L, typeof(game.ai.machine.vo.FxBuffVO), out is_first);
            }
            
            // The buffer size 28 equals the one used for SkillRetrieverInfo below, but each struct
            // keeps its own type id, so Get still tells the two apart.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 28, gameaimachinevoFxBuffVO_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.vo.FxBuffVO ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Three input forms as for the other structs: tagged userdata, table, or caster.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.vo.FxBuffVO val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoFxBuffVO_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.FxBuffVO");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                // Bytes are unpacked from offset 0, matching where Push and Update write them.
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.vo.FxBuffVO");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // A Lua table is read field by field through the table overload, which receives
                // this translator.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.vo.FxBuffVO)objectCasters.GetCaster(typeof(game.ai.machine.vo.FxBuffVO))(L, index, null);
            }
        }
    
        /// <summary>
        /// Rewrites a userdata's bytes in place; nothing is pushed, and a non-userdata value raises
        /// the exception below.
        /// </summary>
        public void UpdategameaimachinevoFxBuffVO(IntPtr L, int index, game.ai.machine.vo.FxBuffVO val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoFxBuffVO_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.FxBuffVO");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.vo.FxBuffVO ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Pushes a new 8-byte userdata per call; the type id is filled from getTypeId only while
        /// it still holds -1.
        /// </summary>
        public void PushgameaimachinevoSkillCeoffModifier(IntPtr L, game.ai.machine.vo.SkillCeoffModifier val)
        {
            if (gameaimachinevoSkillCeoffModifier_TypeID == -1)
            {
                bool is_first;
                gameaimachinevoSkillCeoffModifier_TypeID = getTypeId(L, typeof(game.ai.machine.vo.SkillCeoffModifier), out is_first);
            }
            
            // 8 is the buffer size Pack fills for this struct from offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 8, gameaimachinevoSkillCeoffModifier_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.vo.SkillCeoffModifier ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Reads from tagged userdata, a Lua table, or through the caster, in that order of tests.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.vo.SkillCeoffModifier val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoSkillCeoffModifier_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.SkillCeoffModifier");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.vo.SkillCeoffModifier");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // The table path converts values through this translator instead of copying bytes.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.vo.SkillCeoffModifier)objectCasters.GetCaster(typeof(game.ai.machine.vo.SkillCeoffModifier))(L, index, null);
            }
        }
    
        /// <summary>
        /// Writes val into the existing buffer at index; only userdata tagged with this struct's id
        /// is accepted.
        /// </summary>
        public void UpdategameaimachinevoSkillCeoffModifier(IntPtr L, int index, game.ai.machine.vo.SkillCeoffModifier val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoSkillCeoffModifier_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.SkillCeoffModifier");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.vo.SkillCeoffModifier ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Allocates a new 28-byte userdata tagged with this struct's own type id on each push.
        /// </summary>
        public void PushgameaimachinevoSkillRetrieverInfo(IntPtr L, game.ai.machine.vo.SkillRetrieverInfo val)
        {
            if (gameaimachinevoSkillRetrieverInfo_TypeID == -1)
            {
                bool is_first;
                gameaimachinevoSkillRetrieverInfo_TypeID = getTypeId(L, typeof(game.ai.machine.vo.SkillRetrieverInfo), out is_first);
            }
            
            // 28 is the buffer size Pack fills for this type from offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 28, gameaimachinevoSkillRetrieverInfo_TypeID);
            if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for game.ai.machine.vo.SkillRetrieverInfo ,value=" + val.ToString());
            }
        }
    
        /// <summary>
        /// Userdata must carry this struct's id; tables go through the table overload, and any
        /// other type through the caster.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.machine.vo.SkillRetrieverInfo val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if(lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoSkillRetrieverInfo_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.SkillRetrieverInfo");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for game.ai.machine.vo.SkillRetrieverInfo");
                }
            }
            else if(lua_type == LuaTypes.LUA_TTABLE)
            {
                // The table path returns whatever the table overload builds from the table's
                // values.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.machine.vo.SkillRetrieverInfo)objectCasters.GetCaster(typeof(game.ai.machine.vo.SkillRetrieverInfo))(L, index, null);
            }
        }
    
        /// <summary>
        /// Updates a userdata in place; a table at index is refused here even though Get accepts
        /// tables.
        /// </summary>
        public void UpdategameaimachinevoSkillRetrieverInfo(IntPtr L, int index, game.ai.machine.vo.SkillRetrieverInfo val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaimachinevoSkillRetrieverInfo_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.machine.vo.SkillRetrieverInfo");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                    throw new Exception("pack fail for game.ai.machine.vo.SkillRetrieverInfo ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Works like the SceneSpecialMode pusher but with this enum's own type-id and
        /// table-reference fields: a 4-byte userdata per distinct int value, cached and reused.
        /// </summary>
        public void PushgameaientityOperationCode(IntPtr L, game.ai.entity.OperationCode val)
        {
            if (gameaientityOperationCode_TypeID == -1)
            {
                bool is_first;
                gameaientityOperationCode_TypeID = getTypeId(L, typeof(game.ai.entity.OperationCode), out is_first);
                // The table for this enum is loaded and referenced in the registry once, on the
                // first push.
                if(gameaientityOperationCode_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(game.ai.entity.OperationCode));
                    gameaientityOperationCode_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            
            // A hit pushes the cached userdata for this int value and returns; for example,
            // pushing one value twice yields the same Lua object both times.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, gameaientityOperationCode_EnumRef) == 1)
            {
                return;
            }
    
            // On a cache miss, a new 4-byte userdata holds the enum's int at offset 0.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, gameaientityOperationCode_TypeID);
            if(!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for game.ai.entity.OperationCode ,value=" + val.ToString());
            }
            // The same stack steps as above store the new userdata in the table under its int key,
            // leaving only the userdata on the stack.
            LuaAPI.lua_getref(L, gameaientityOperationCode_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (Int64)(int)val);
            LuaAPI.lua_pop(L, 1);
        }
    
        /// <summary>
        /// Userdata must carry this enum's id; every other Lua value, such as a number, is
        /// converted by the caster for the type.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.entity.OperationCode val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaientityOperationCode_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.entity.OperationCode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int val_tmp;
                if(!CopyByValue.instance.UnPack(buff, 0, out val_tmp)) {
                    throw new Exception("unpack fail for game.ai.entity.OperationCode");
                }
                // The raw int is cast to the enum, so values without a named member come back
                // unchanged.
                val = (game.ai.entity.OperationCode)val_tmp;
            }
            else
            {
                // The caster's object result is unboxed, so a null result makes this cast throw.
                val = (game.ai.entity.OperationCode)objectCasters.GetCaster(typeof(game.ai.entity.OperationCode))(L, index, null);
            }
        }
    
        /// <summary>
        /// Overwrites the int in an existing userdata in place; non-userdata input raises the
        /// exception below.
        /// </summary>
        public void UpdategameaientityOperationCode(IntPtr L, int index, game.ai.entity.OperationCode val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaientityOperationCode_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.entity.OperationCode");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                    throw new Exception("pack fail for game.ai.entity.OperationCode ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    
    
        /// <summary>
        /// Same caching pusher as for the other two enums, keyed by int value in this enum's own
        /// registry-referenced table.
        /// </summary>
        public void PushgameaientityOperationSource(IntPtr L, game.ai.entity.OperationSource val)
        {
            if (gameaientityOperationSource_TypeID == -1)
            {
                bool is_first;
                gameaientityOperationSource_TypeID = getTypeId(L, typeof(game.ai.entity.OperationSource), out is_first);
                // The table reference is created only if it is still -1, so the table is loaded
                // once for this translator.
                if(gameaientityOperationSource_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(game.ai.entity.OperationSource));
                    gameaientityOperationSource_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            
            // A return of 1 means the cached userdata for (int)val is now on the stack, so the
            // method is done.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, gameaientityOperationSource_EnumRef) == 1)
            {
                return;
            }
    
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, gameaientityOperationSource_TypeID);
            if(!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for game.ai.entity.OperationSource ,value=" + val.ToString());
            }
            // The new userdata is stored in the enum table at its widened int key, and then the
            // table is popped, leaving the userdata as the only value pushed.
            LuaAPI.lua_getref(L, gameaientityOperationSource_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (Int64)(int)val);
            LuaAPI.lua_pop(L, 1);
        }
    
        /// <summary>
        /// Reads a tagged userdata by unpacking its int; other Lua types go through the caster for
        /// the enum type.
        /// </summary>
        public void Get(IntPtr L, int index, out game.ai.entity.OperationSource val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaientityOperationSource_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.entity.OperationSource");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int val_tmp;
                if(!CopyByValue.instance.UnPack(buff, 0, out val_tmp)) {
                    throw new Exception("unpack fail for game.ai.entity.OperationSource");
                }
                // Any int unpacked from the userdata is accepted and cast directly to the enum.
                val = (game.ai.entity.OperationSource)val_tmp;
            }
            else
            {
                val = (game.ai.entity.OperationSource)objectCasters.GetCaster(typeof(game.ai.entity.OperationSource))(L, index, null);
            }
        }
    
        /// <summary>
        /// Rewrites the int in a userdata of this enum's type in place; any other Lua type at index
        /// throws.
        /// </summary>
        public void UpdategameaientityOperationSource(IntPtr L, int index, game.ai.entity.OperationSource val)
        {
            if(LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != gameaientityOperationSource_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.entity.OperationSource");
                }
                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if(!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                    throw new Exception("pack fail for game.ai.entity.OperationSource ,value=" + val.ToString());
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
    }
}
