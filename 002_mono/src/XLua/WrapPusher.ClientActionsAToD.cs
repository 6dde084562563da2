/*
 * Moves twelve AI entity and client action value types between C# and a Lua state as raw struct
 * userdata instead of boxed objects. For each type, the Push method fetches and caches the Lua
 * type ID once, asks the native layer for a userdata block of a fixed byte size tagged with that
 * ID, and packs the value into it. Get reads a value back from such a block, from a Lua table, or
 * through a generic caster. Update overwrites an existing block in place. Get and Update compare
 * against the cached ID field without fetching it, so a Push of the same type must have cached it
 * first.
 */
using System;
using XLua;
using RealStatePtr = System.IntPtr;

namespace XLua
{
    public sealed partial class WrapPusher : ObjectTranslator
    {
        //game.ai.entity.OperationVO
        public void PushgameaientityOperationVO(RealStatePtr L, game.ai.entity.OperationVO val)
        {
            // The ID is looked up only once per type. A value of -1 marks it as not yet fetched,
            // and every later push reuses the cached number.
            if (gameaientityOperationVO_TypeID == -1)
            {
                bool is_first;
                // getTypeId resolves the ID under which Lua knows this type, so every struct
                // userdata of the type carries the same tag that Get and Update later test.
                gameaientityOperationVO_TypeID = getTypeId(L, typeof(game.ai.entity.OperationVO), out is_first);
            }
            // xlua_pushstruct leaves a new userdata on top of the Lua stack and returns a pointer
            // to its 40-byte payload. Pack must fit the whole value into that space, starting at
            // offset 0.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 40, gameaientityOperationVO_TypeID);
            // When Pack reports false, the exception message appends val, which formats the struct
            // through its ToString.
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.entity.OperationVO ,value=" + val);
        }

        /// <summary>
        /// Picks one of three routes from the Lua type at the slot. Userdata is copied byte for
        /// byte, a table is read field by field, and any other value goes to the registered object
        /// caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.entity.OperationVO val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // The raw buffer holds no type information of its own, so this tag comparison is
                // what keeps a userdata of another struct type from being reinterpreted as this
                // one.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaientityOperationVO_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.entity.OperationVO");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // UnPack copies the value out of the buffer from offset 0, the same offset Push
	            // wrote to, and a false result becomes an exception.
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.entity.OperationVO");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                // This overload takes the translator and the stack index instead of a buffer, so
                // it can read the value's members from the table's fields.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // The caster returns an object that the cast unboxes. A caster result of any other
                // type, or null, makes this cast throw.
                val = (game.ai.entity.OperationVO)objectCasters.GetCaster(typeof(game.ai.entity.OperationVO))(L, index, null);
            }
        }

        /// <summary>
        /// Writes val back into the userdata already at the slot. Lua code holding that same
        /// userdata sees the new contents, and no new Lua value is pushed.
        /// </summary>
        public void UpdategameaientityOperationVO(RealStatePtr L, int index, game.ai.entity.OperationVO val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // The same tag test as in Get keeps the write from landing in a buffer that
                // belongs to another struct type, whose size may differ.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaientityOperationVO_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.entity.OperationVO");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // Pack overwrites the buffer from offset 0 with the same layout that Push used, so
	            // a later Get reads back exactly val.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.entity.OperationVO ,value=" + val);
            }
            else
            {
                // A table or any other Lua value has no raw buffer to overwrite, so only userdata
                // can be updated. The message names the Lua type that was found.
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.entity.RenderSlot
        public void PushgameaientityRenderSlot(RealStatePtr L, game.ai.entity.RenderSlot val)
        {
            // The RenderSlot ID is cached separately from the OperationVO one. Each type keeps its
            // own ID field and sentinel check.
            if (gameaientityRenderSlot_TypeID == -1)
            {
                bool is_first;
                gameaientityRenderSlot_TypeID = getTypeId(L, typeof(game.ai.entity.RenderSlot), out is_first);
            }
            // The RenderSlot payload is 32 bytes, 8 fewer than OperationVO's 40. Each type's push
            // passes its own fixed size, so the packed value must match what that type needs.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 32, gameaientityRenderSlot_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.entity.RenderSlot ,value=" + val);
        }

        /// <summary>
        /// Overload resolution on the out parameter's type picks this Get for RenderSlot. All the
        /// Get methods share one name and differ only in that parameter.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.entity.RenderSlot val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaientityRenderSlot_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.entity.RenderSlot");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // Unpacking reads from the userdata's payload pointer, which lua_touserdata
	            // returned for the block that passed the tag check.
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.entity.RenderSlot");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                // The table route takes no tag check, because a table carries no type ID. The
                // fields found decide the value that is produced.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.entity.RenderSlot)objectCasters.GetCaster(typeof(game.ai.entity.RenderSlot))(L, index, null);
            }
        }

        /// <summary>
        /// Update expects the target to already be a RenderSlot userdata, such as one created by
        /// PushgameaientityRenderSlot and passed back from Lua.
        /// </summary>
        public void UpdategameaientityRenderSlot(RealStatePtr L, int index, game.ai.entity.RenderSlot val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaientityRenderSlot_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.entity.RenderSlot");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.entity.RenderSlot ,value=" + val);
            }
            else
            {
                // Reaching this branch means the slot held something other than userdata, for
                // example a table built in Lua, which can be read by Get but not updated.
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_AIMode
        public void PushgameaiclientAction_AIMode(RealStatePtr L, game.ai.client.Action_AIMode val)
        {
            if (gameaiclientAction_AIMode_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_AIMode_TypeID = getTypeId(L, typeof(game.ai.client.Action_AIMode), out is_first);
            }
            // Action_AIMode uses a 28-byte payload, so the userdata allocated here is smaller than
            // the 40-byte blocks of OperationVO and Action_Animation.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 28, gameaiclientAction_AIMode_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_AIMode ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_AIMode val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // A userdata tagged with another type's ID fails here even if its payload has the
                // same size.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_AIMode_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_AIMode");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_AIMode");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // Values that are neither userdata nor tables, for instance a C# object already
                // wrapped for Lua, are handed to the caster registered for Action_AIMode.
                val = (game.ai.client.Action_AIMode)objectCasters.GetCaster(typeof(game.ai.client.Action_AIMode))(L, index, null);
            }
        }

        /// <summary>
        /// Mutating a field in C# and then calling this keeps the Lua-side copy in step. Without
        /// it, the userdata still holds the bytes packed at push time.
        /// </summary>
        public void UpdategameaiclientAction_AIMode(RealStatePtr L, int index, game.ai.client.Action_AIMode val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_AIMode_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_AIMode");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // This Pack writes into existing memory rather than into a fresh block, so its
	            // offset 0 is the same start Push and Get use.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_AIMode ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_Animation
        public void PushgameaiclientAction_Animation(RealStatePtr L, game.ai.client.Action_Animation val)
        {
            // Action_Animation follows the same lazy ID lookup. The first push of the type fetches
            // the ID, and the -1 test skips the lookup afterwards.
            if (gameaiclientAction_Animation_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_Animation_TypeID = getTypeId(L, typeof(game.ai.client.Action_Animation), out is_first);
            }
            // Action_Animation requests 40 bytes, the same payload size as OperationVO and
            // Action_BulletTransform. Size alone does not identify a type; the tag passed
            // alongside does.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 40, gameaiclientAction_Animation_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_Animation ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_Animation val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // The tag is read from the userdata at the slot and compared against the field
                // cached by PushgameaiclientAction_Animation.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_Animation_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_Animation");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_Animation");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // The caster path is the last fallback after the userdata and table checks.
                // Whatever it yields is unboxed into Action_Animation.
                val = (game.ai.client.Action_Animation)objectCasters.GetCaster(typeof(game.ai.client.Action_Animation))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_Animation(RealStatePtr L, int index, game.ai.client.Action_Animation val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_Animation_TypeID)
                {
                    // Updating a userdata of the wrong type throws before anything is written, so
                    // that buffer is left untouched.
                    throw new System.Exception("invalid userdata for game.ai.client.Action_Animation");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_Animation ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_AutoMode
        public void PushgameaiclientAction_AutoMode(RealStatePtr L, game.ai.client.Action_AutoMode val)
        {
            if (gameaiclientAction_AutoMode_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_AutoMode_TypeID = getTypeId(L, typeof(game.ai.client.Action_AutoMode), out is_first);
            }
            // Action_AutoMode requests only 12 bytes, together with Action_BuffControl the
            // smallest payload in this file.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 12, gameaiclientAction_AutoMode_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_AutoMode ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_AutoMode val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_AutoMode_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_AutoMode");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // The unpack result decides success. A false result throws, and nothing is
	            // returned from the raw buffer.
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_AutoMode");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_AutoMode)objectCasters.GetCaster(typeof(game.ai.client.Action_AutoMode))(L, index, null);
            }
        }

        /// <summary>
        /// Update never allocates, so the userdata keeps the 12-byte block it got when it was
        /// pushed.
        /// </summary>
        public void UpdategameaiclientAction_AutoMode(RealStatePtr L, int index, game.ai.client.Action_AutoMode val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_AutoMode_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_AutoMode");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_AutoMode ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_BoneVisible
        public void PushgameaiclientAction_BoneVisible(RealStatePtr L, game.ai.client.Action_BoneVisible val)
        {
            if (gameaiclientAction_BoneVisible_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_BoneVisible_TypeID = getTypeId(L, typeof(game.ai.client.Action_BoneVisible), out is_first);
            }
            // Action_BoneVisible packs into a 16-byte payload tagged with its own cached ID.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 16, gameaiclientAction_BoneVisible_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_BoneVisible ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BoneVisible val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // The tag check runs before lua_touserdata, so the pointer is only taken once the
                // block is known to belong to Action_BoneVisible.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BoneVisible_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BoneVisible");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_BoneVisible");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                // The table route builds Action_BoneVisible from the table's fields at the given
                // stack index.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_BoneVisible)objectCasters.GetCaster(typeof(game.ai.client.Action_BoneVisible))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_BoneVisible(RealStatePtr L, int index, game.ai.client.Action_BoneVisible val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BoneVisible_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BoneVisible");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // The new value replaces the whole payload from offset 0, not only the fields that
	            // changed.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_BoneVisible ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_BuffControl
        public void PushgameaiclientAction_BuffControl(RealStatePtr L, game.ai.client.Action_BuffControl val)
        {
            if (gameaiclientAction_BuffControl_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_BuffControl_TypeID = getTypeId(L, typeof(game.ai.client.Action_BuffControl), out is_first);
            }
            // Action_BuffControl also uses 12 bytes, the same size as Action_AutoMode, but its own
            // type ID keeps the two apart in Get and Update.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 12, gameaiclientAction_BuffControl_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_BuffControl ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BuffControl val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BuffControl_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BuffControl");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_BuffControl");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // For a value that is neither userdata nor a table, the caster registered for
                // Action_BuffControl decides the result.
                val = (game.ai.client.Action_BuffControl)objectCasters.GetCaster(typeof(game.ai.client.Action_BuffControl))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_BuffControl(RealStatePtr L, int index, game.ai.client.Action_BuffControl val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BuffControl_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BuffControl");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_BuffControl ,value=" + val);
            }
            else
            {
                // Only userdata can be updated. Any other Lua type, including a table that Get
                // would accept, throws here.
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_BuffShow
        public void PushgameaiclientAction_BuffShow(RealStatePtr L, game.ai.client.Action_BuffShow val)
        {
            if (gameaiclientAction_BuffShow_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_BuffShow_TypeID = getTypeId(L, typeof(game.ai.client.Action_BuffShow), out is_first);
            }
            // Action_BuffShow packs into 52 bytes, a larger payload than most types in this file.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 52, gameaiclientAction_BuffShow_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_BuffShow ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BuffShow val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BuffShow_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BuffShow");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // The bytes are read back from offset 0 with the same layout that
	            // PushgameaiclientAction_BuffShow packed.
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_BuffShow");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_BuffShow)objectCasters.GetCaster(typeof(game.ai.client.Action_BuffShow))(L, index, null);
            }
        }

        /// <summary>
        /// Update writes into the existing 52-byte block found at the slot once its tag matches.
        /// </summary>
        public void UpdategameaiclientAction_BuffShow(RealStatePtr L, int index, game.ai.client.Action_BuffShow val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BuffShow_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BuffShow");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_BuffShow ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_BulletAdd
        public void PushgameaiclientAction_BulletAdd(RealStatePtr L, game.ai.client.Action_BulletAdd val)
        {
            if (gameaiclientAction_BulletAdd_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_BulletAdd_TypeID = getTypeId(L, typeof(game.ai.client.Action_BulletAdd), out is_first);
            }
            // Action_BulletAdd requests 76 bytes, the largest payload in this file, and Pack must
            // fit the whole value into that block.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 76, gameaiclientAction_BulletAdd_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_BulletAdd ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BulletAdd val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // A mismatched tag throws instead of letting 76 bytes be read from a block that
                // may be smaller.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BulletAdd_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BulletAdd");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_BulletAdd");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                // A table of fields is accepted as a Action_BulletAdd input without any userdata
                // being created.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_BulletAdd)objectCasters.GetCaster(typeof(game.ai.client.Action_BulletAdd))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_BulletAdd(RealStatePtr L, int index, game.ai.client.Action_BulletAdd val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BulletAdd_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BulletAdd");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // The overwrite keeps the userdata identity and replaces its 76 bytes with the
	            // packed val.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_BulletAdd ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_BulletBind
        public void PushgameaiclientAction_BulletBind(RealStatePtr L, game.ai.client.Action_BulletBind val)
        {
            if (gameaiclientAction_BulletBind_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_BulletBind_TypeID = getTypeId(L, typeof(game.ai.client.Action_BulletBind), out is_first);
            }
            // Action_BulletBind uses a 48-byte payload tagged with the ID cached in
            // gameaiclientAction_BulletBind_TypeID.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 48, gameaiclientAction_BulletBind_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_BulletBind ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BulletBind val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BulletBind_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BulletBind");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // UnPack fills val directly from the raw buffer. On a false result the method
	            // throws instead of returning.
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_BulletBind");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_BulletBind)objectCasters.GetCaster(typeof(game.ai.client.Action_BulletBind))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_BulletBind(RealStatePtr L, int index, game.ai.client.Action_BulletBind val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BulletBind_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BulletBind");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // The pack target is the payload pointer of the userdata already on the stack, so
	            // the caller's stack is left as it was.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_BulletBind ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_BulletTransform
        public void PushgameaiclientAction_BulletTransform(RealStatePtr L, game.ai.client.Action_BulletTransform val)
        {
            if (gameaiclientAction_BulletTransform_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_BulletTransform_TypeID = getTypeId(L, typeof(game.ai.client.Action_BulletTransform), out is_first);
            }
            // Action_BulletTransform requests 40 bytes. Its tag, not its size, separates it from
            // the other 40-byte types.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 40, gameaiclientAction_BulletTransform_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_BulletTransform ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_BulletTransform val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BulletTransform_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BulletTransform");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // Reads the 40-byte block back into val after the tag has confirmed it is an
	            // Action_BulletTransform.
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_BulletTransform");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_BulletTransform)objectCasters.GetCaster(typeof(game.ai.client.Action_BulletTransform))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_BulletTransform(RealStatePtr L, int index, game.ai.client.Action_BulletTransform val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_BulletTransform_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_BulletTransform");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // Overwrites the existing Action_BulletTransform block in place, with the same
	            // layout and offset that Push used.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_BulletTransform ,value=" + val);
            }
            else
            {
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

        //game.ai.client.Action_DeadFall
        public void PushgameaiclientAction_DeadFall(RealStatePtr L, game.ai.client.Action_DeadFall val)
        {
            // Action_DeadFall caches its ID like every other type here. Only its first push pays
            // for getTypeId.
            if (gameaiclientAction_DeadFall_TypeID == -1)
            {
                bool is_first;
                gameaiclientAction_DeadFall_TypeID = getTypeId(L, typeof(game.ai.client.Action_DeadFall), out is_first);
            }
            // Action_DeadFall packs into 20 bytes, and the returned pointer is the start of that
            // payload.
            IntPtr buff = LuaDLL.Lua.xlua_pushstruct(L, 20, gameaiclientAction_DeadFall_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail fail for game.ai.client.Action_DeadFall ,value=" + val);
        }

        public void Get(RealStatePtr L, int index, out game.ai.client.Action_DeadFall val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                // As for every type here, the comparison uses the cached field, so Push must have
                // run for Action_DeadFall before a tagged userdata can match.
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_DeadFall_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_DeadFall");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) throw new System.Exception("unpack fail for game.ai.client.Action_DeadFall");
            }
            else if (LuaTypes.LUA_TTABLE == LuaDLL.Lua.lua_type(L, index))
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // The fallback result is unboxed into Action_DeadFall. Null or a value of another
                // type makes the cast throw.
                val = (game.ai.client.Action_DeadFall)objectCasters.GetCaster(typeof(game.ai.client.Action_DeadFall))(L, index, null);
            }
        }

        public void UpdategameaiclientAction_DeadFall(RealStatePtr L, int index, game.ai.client.Action_DeadFall val)
        {
            if (LuaTypes.LUA_TUSERDATA == LuaDLL.Lua.lua_type(L, index))
            {
                if (LuaDLL.Lua.xlua_gettypeid(L, index) != gameaiclientAction_DeadFall_TypeID)
                {
                    throw new System.Exception("invalid userdata for game.ai.client.Action_DeadFall");
                }
                IntPtr buff = LuaDLL.Lua.lua_touserdata(L, index);
	            // Writes the new Action_DeadFall value over the 20-byte payload, so Lua code
	            // holding this userdata sees it.
	            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) throw new System.Exception("pack fail for game.ai.client.Action_DeadFall ,value=" + val);
            }
            else
            {
                // Any Lua type other than userdata ends here with an exception, and nothing is
                // written.
                throw new System.Exception("try to update a data with lua type:" + LuaDLL.Lua.lua_type(L, index));
            }
        }

    }
}
