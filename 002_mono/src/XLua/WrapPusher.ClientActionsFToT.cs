/*
 * Moves game.ai.client action structs between C# and a Lua state by value, so Lua holds a copy
 * inside a userdata block rather than a reference to a C# object. For each struct type a Push
 * method resolves that type's Lua type id and caches it in a per-type field, which is treated as
 * unresolved while it is -1. It then allocates a userdata of a fixed byte size tagged with that id
 * and packs the struct into it. The matching Get overload reads a value back from a tagged
 * userdata, from a Lua table of fields, or through the caster registered for the type. The Update
 * methods write a changed struct back into an existing userdata in place, so every Lua reference
 * to that block sees the new field values.
 */
using System;
using XLua;
using UnityEngine;
using RealStatePtr = System.IntPtr;
using LuaAPI = XLua.LuaDLL.Lua;
namespace XLua
{
    public sealed partial class WrapPusher : ObjectTranslator
    {
        /// <summary>
        /// Pushes a copy of val onto the Lua stack as a new userdata. The userdata is already on
        /// the stack before packing, so if packing fails it stays there when the exception is
        /// thrown.
        /// </summary>
        public void PushgameaiclientAction_FireDone(RealStatePtr L, game.ai.client.Action_FireDone val)
        {
            IntPtr pval;
            // The type id is looked up only while the cached field still holds -1. Later calls on
            // this translator reuse the stored id, so the lookup runs once per instance and type.
            if (this.gameaiclientAction_FireDone_TypeID == -1)
            {
                bool is_delegated;
                // getTypeId returns the id that tags userdata of this struct type in Lua, and the
                // result is stored for reuse. The WARN level controls how a lookup problem is
                // logged.
                this.gameaiclientAction_FireDone_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_FireDone), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // xlua_pushstruct allocates a 36-byte userdata tagged with the type id, pushes it and
            // returns a pointer to its data. Pack has to fit the whole struct into that block,
            // starting at offset 0.
            pval = LuaAPI.xlua_pushstruct(L, 36, gameaiclientAction_FireDone_TypeID);
            // Pack copies val's fields into the native block. A false result means the copy did
            // not complete, and it becomes an exception whose message includes val's text form.
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_FireDone ,value=" + val);
            }
        }
        /// <summary>
        /// Reads the value at stack slot index into val, choosing a path by the Lua type found
        /// there. For example, a userdata made by PushgameaiclientAction_FireDone passes the id
        /// check and is unpacked from its block, a table goes through the table path, and a number
        /// or nil reaches the caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_FireDone val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                // Any other userdata is rejected before its bytes are read, including one holding
                // a different struct, because its block would otherwise be read with the wrong
                // layout.
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_FireDone_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_FireDone");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                // UnPack reads from offset 0 of the block, the same offset at which Push and
                // Update pack, so both sides agree on where the struct starts.
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_FireDone");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                // A table is converted by reading its entries, with this translator passed in for
                // converting the entry values, so no native block is involved on this path.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // Other Lua types fall back to the caster registered for the struct type, called
                // with null as its target. The object it returns is unboxed to the struct, so a
                // null or a value of another type makes the cast throw.
                val = (game.ai.client.Action_FireDone)objectCasters.GetCaster(typeof(game.ai.client.Action_FireDone))(L, index, null);
            }
        }
        /// <summary>
        /// Overwrites the struct stored in an existing FireDone userdata at index with val. Because
        /// the block is changed in place, every Lua reference to that same userdata sees the new
        /// fields.
        /// </summary>
        public void UpdategameaiclientAction_FireDone(RealStatePtr L, int index, game.ai.client.Action_FireDone val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                // The id check ensures val is written only into a block created for this struct
                // type, never into one sized or laid out for another.
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_FireDone_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_FireDone");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                // Packing at offset 0 rewrites the whole block with the same layout Push used, so
                // a later Get on this userdata returns exactly val.
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_FireDone ,value=" + val);
                }
            }
            else
            {
                // Tables and other values have no native block to write into, so they cannot be
                // updated in place; the message reports the Lua type that was found.
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a HitColor by value. The first call, made while
        /// gameaiclientAction_HitColor_TypeID is -1, resolves and stores the id; a second call
        /// skips straight to allocating the userdata.
        /// </summary>
        public void PushgameaiclientAction_HitColor(RealStatePtr L, game.ai.client.Action_HitColor val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_HitColor_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_HitColor_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_HitColor), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // The block here is 12 bytes, smaller than the 36 used for FireDone. Whatever its
            // size, it must cover every byte Pack writes for this struct.
            pval = LuaAPI.xlua_pushstruct(L, 12, gameaiclientAction_HitColor_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                // Throwing leaves the freshly pushed 12-byte userdata on the stack, with whatever
                // Pack managed to write into it.
                throw new Exception("pack fail fail for game.ai.client.Action_HitColor ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a HitColor from index. Each branch either assigns val or throws, as the out
        /// parameter requires.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_HitColor val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                // The comparison uses the id cached by PushgameaiclientAction_HitColor, so a
                // HitColor userdata is recognised only by an exact id match.
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_HitColor_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_HitColor");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                // If UnPack reports failure, the exception stops val from reaching the caller,
                // even though the out parameter has been written.
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_HitColor");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                // Unlike the userdata path, this branch does not compare any type id, since a
                // plain table carries no tag.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // A value that is neither userdata nor table is passed to the HitColor caster. Any
                // failure inside the caster propagates to the caller unchanged.
                val = (game.ai.client.Action_HitColor)objectCasters.GetCaster(typeof(game.ai.client.Action_HitColor))(L, index, null);
            }
        }
        /// <summary>
        /// Writes val into the 12-byte block of an existing HitColor userdata at index, replacing
        /// all of its packed fields in place.
        /// </summary>
        public void UpdategameaiclientAction_HitColor(RealStatePtr L, int index, game.ai.client.Action_HitColor val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                // A userdata whose id differs from the HitColor id, for example a SpeedMulti block
                // of the same 12-byte size, still fails this check, so same-sized blocks are never
                // confused.
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_HitColor_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_HitColor");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_HitColor ,value=" + val);
                }
            }
            else
            {
                // The Lua type is queried again only to build the message; nothing on the stack is
                // changed before the throw.
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a HitInfo in a 36-byte block, the same size as FireDone. The two stay distinct
        /// because each block carries its own type id, and the Get overloads check that id.
        /// </summary>
        public void PushgameaiclientAction_HitInfo(RealStatePtr L, game.ai.client.Action_HitInfo val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_HitInfo_TypeID == -1)
            {
                bool is_delegated;
                // The id is resolved lazily, just as for the other action types, and stored in the
                // HitInfo field so later pushes reuse it.
                this.gameaiclientAction_HitInfo_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_HitInfo), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // The 36-byte size must match the layout that Pack writes and that UnPack later reads
            // back for HitInfo.
            pval = LuaAPI.xlua_pushstruct(L, 36, gameaiclientAction_HitInfo_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_HitInfo ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a HitInfo from index. This overload is chosen at compile time by the out
        /// parameter's type, so every struct in this file gets its own Get without needing a
        /// distinct method name.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_HitInfo val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                // A block pushed for FireDone has the same size but a different id, so it is
                // rejected here rather than reinterpreted as a HitInfo.
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_HitInfo_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_HitInfo");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_HitInfo");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                // Values written in Lua as a table of fields take this path and produce a new
                // struct, not a view of any existing block.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // The fallback caster handles every remaining Lua type; its null target argument
                // means no existing object is supplied for it to fill.
                val = (game.ai.client.Action_HitInfo)objectCasters.GetCaster(typeof(game.ai.client.Action_HitInfo))(L, index, null);
            }
        }
        /// <summary>
        /// Updates a HitInfo userdata in place. For example, after Get reads the struct and C#
        /// changes a field, calling this with the same index writes the change into the block that
        /// Lua holds.
        /// </summary>
        public void UpdategameaiclientAction_HitInfo(RealStatePtr L, int index, game.ai.client.Action_HitInfo val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                // The id comparison runs before the pointer is fetched, so a mismatched block is
                // never touched.
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_HitInfo_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_HitInfo");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_HitInfo ,value=" + val);
                }
            }
            else
            {
                // A table at index is refused here even though Get accepts tables, because a table
                // has no packed block to overwrite.
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes an IOLock in a 20-byte userdata, resolving its type id on the first use.
        /// </summary>
        public void PushgameaiclientAction_IOLock(RealStatePtr L, game.ai.client.Action_IOLock val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_IOLock_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_IOLock_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_IOLock), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // A 20-byte block is allocated and tagged with the IOLock id; Pack fills it from
            // offset 0.
            pval = LuaAPI.xlua_pushstruct(L, 20, gameaiclientAction_IOLock_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                // The message includes val's text form, so a failing value can be identified from
                // the exception alone.
                throw new Exception("pack fail fail for game.ai.client.Action_IOLock ,value=" + val);
            }
        }
        /// <summary>
        /// Reads an IOLock from a tagged userdata, a table, or any other value via the caster, in
        /// that order of checks.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_IOLock val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_IOLock_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_IOLock");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                // The struct is unpacked from the 20-byte block starting at offset 0.
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_IOLock");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_IOLock)objectCasters.GetCaster(typeof(game.ai.client.Action_IOLock))(L, index, null);
            }
        }
        /// <summary>
        /// Replaces the contents of an existing IOLock userdata with val, after checking that the
        /// block belongs to this type.
        /// </summary>
        public void UpdategameaiclientAction_IOLock(RealStatePtr L, int index, game.ai.client.Action_IOLock val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_IOLock_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_IOLock");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                // Pack overwrites the block, and a false result is reported as a pack failure for
                // IOLock.
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_IOLock ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a PhysicMode in a 12-byte block, the same size used for HitColor and SpeedMulti.
        /// </summary>
        public void PushgameaiclientAction_PhysicMode(RealStatePtr L, game.ai.client.Action_PhysicMode val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_PhysicMode_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_PhysicMode_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_PhysicMode), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // The size is fixed per type, and here it is 12 bytes tagged with the PhysicMode id.
            pval = LuaAPI.xlua_pushstruct(L, 12, gameaiclientAction_PhysicMode_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_PhysicMode ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a PhysicMode. Only a userdata whose tag equals the cached PhysicMode id is
        /// unpacked directly.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_PhysicMode val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_PhysicMode_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_PhysicMode");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_PhysicMode");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                // A table is accepted as input even though Push always produces a userdata, so Lua
                // code can pass a plain table where a PhysicMode is expected.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_PhysicMode)objectCasters.GetCaster(typeof(game.ai.client.Action_PhysicMode))(L, index, null);
            }
        }
        /// <summary>
        /// Updates a PhysicMode userdata in place; any non-userdata value at index throws instead.
        /// </summary>
        public void UpdategameaiclientAction_PhysicMode(RealStatePtr L, int index, game.ai.client.Action_PhysicMode val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_PhysicMode_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_PhysicMode");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_PhysicMode ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a RemoveEntity in a 28-byte block after resolving its type id on the first call.
        /// </summary>
        public void PushgameaiclientAction_RemoveEntity(RealStatePtr L, game.ai.client.Action_RemoveEntity val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_RemoveEntity_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_RemoveEntity_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_RemoveEntity), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // The 28-byte block is the space Pack has for RemoveEntity's fields.
            pval = LuaAPI.xlua_pushstruct(L, 28, gameaiclientAction_RemoveEntity_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_RemoveEntity ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a RemoveEntity from index, using the same three-way choice as the other Get
        /// overloads.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_RemoveEntity val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_RemoveEntity_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_RemoveEntity");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_RemoveEntity");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                // The table path builds the struct from the table's entries rather than from
                // packed bytes.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_RemoveEntity)objectCasters.GetCaster(typeof(game.ai.client.Action_RemoveEntity))(L, index, null);
            }
        }
        /// <summary>
        /// Rewrites a RemoveEntity block at index with val, so Lua sees the updated fields through
        /// its existing reference.
        /// </summary>
        public void UpdategameaiclientAction_RemoveEntity(RealStatePtr L, int index, game.ai.client.Action_RemoveEntity val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_RemoveEntity_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_RemoveEntity");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_RemoveEntity ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a ShaderSlot in a 40-byte block, after resolving the ShaderSlot id if the cached
        /// field is still -1.
        /// </summary>
        public void PushgameaiclientAction_ShaderSlot(RealStatePtr L, game.ai.client.Action_ShaderSlot val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_ShaderSlot_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_ShaderSlot_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_ShaderSlot), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // The block is 40 bytes, larger than most here, and Pack must still fit the whole
            // struct within it from offset 0.
            pval = LuaAPI.xlua_pushstruct(L, 40, gameaiclientAction_ShaderSlot_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_ShaderSlot ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a ShaderSlot; a userdata with the wrong tag throws before any of its bytes are
        /// read.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_ShaderSlot val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_ShaderSlot_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_ShaderSlot");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_ShaderSlot");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_ShaderSlot)objectCasters.GetCaster(typeof(game.ai.client.Action_ShaderSlot))(L, index, null);
            }
        }
        /// <summary>
        /// Writes val into an existing ShaderSlot userdata, keeping the same block and tag.
        /// </summary>
        public void UpdategameaiclientAction_ShaderSlot(RealStatePtr L, int index, game.ai.client.Action_ShaderSlot val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_ShaderSlot_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_ShaderSlot");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_ShaderSlot ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a SkillLocate in a 44-byte block, the largest size used in this file.
        /// </summary>
        public void PushgameaiclientAction_SkillLocate(RealStatePtr L, game.ai.client.Action_SkillLocate val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_SkillLocate_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_SkillLocate_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_SkillLocate), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            // The 44-byte block is shared in size with SpeakBubble, but the tag keeps the two
            // types apart.
            pval = LuaAPI.xlua_pushstruct(L, 44, gameaiclientAction_SkillLocate_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_SkillLocate ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a SkillLocate; its id check guards against a SpeakBubble block of the same 44-byte
        /// size.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_SkillLocate val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_SkillLocate_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_SkillLocate");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_SkillLocate");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_SkillLocate)objectCasters.GetCaster(typeof(game.ai.client.Action_SkillLocate))(L, index, null);
            }
        }
        /// <summary>
        /// Updates a SkillLocate userdata in place after the id check passes.
        /// </summary>
        public void UpdategameaiclientAction_SkillLocate(RealStatePtr L, int index, game.ai.client.Action_SkillLocate val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_SkillLocate_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_SkillLocate");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_SkillLocate ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a SpeakBubble in a 44-byte block tagged with its own id.
        /// </summary>
        public void PushgameaiclientAction_SpeakBubble(RealStatePtr L, game.ai.client.Action_SpeakBubble val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_SpeakBubble_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_SpeakBubble_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_SpeakBubble), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            pval = LuaAPI.xlua_pushstruct(L, 44, gameaiclientAction_SpeakBubble_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_SpeakBubble ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a SpeakBubble from a tagged userdata, a table, or the caster fallback.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_SpeakBubble val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_SpeakBubble_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_SpeakBubble");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_SpeakBubble");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_SpeakBubble)objectCasters.GetCaster(typeof(game.ai.client.Action_SpeakBubble))(L, index, null);
            }
        }
        /// <summary>
        /// Overwrites a SpeakBubble block at index with val, throwing if the block's id or Lua type
        /// does not match.
        /// </summary>
        public void UpdategameaiclientAction_SpeakBubble(RealStatePtr L, int index, game.ai.client.Action_SpeakBubble val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_SpeakBubble_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_SpeakBubble");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_SpeakBubble ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a SpeedMulti in a 12-byte block tagged with the SpeedMulti id.
        /// </summary>
        public void PushgameaiclientAction_SpeedMulti(RealStatePtr L, game.ai.client.Action_SpeedMulti val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_SpeedMulti_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_SpeedMulti_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_SpeedMulti), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            pval = LuaAPI.xlua_pushstruct(L, 12, gameaiclientAction_SpeedMulti_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_SpeedMulti ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a SpeedMulti; same-sized HitColor or PhysicMode blocks are rejected by the id
        /// check.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_SpeedMulti val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_SpeedMulti_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_SpeedMulti");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_SpeedMulti");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_SpeedMulti)objectCasters.GetCaster(typeof(game.ai.client.Action_SpeedMulti))(L, index, null);
            }
        }
        /// <summary>
        /// Updates a SpeedMulti userdata in place; a table at index throws with its Lua type in the
        /// message.
        /// </summary>
        public void UpdategameaiclientAction_SpeedMulti(RealStatePtr L, int index, game.ai.client.Action_SpeedMulti val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_SpeedMulti_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_SpeedMulti");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_SpeedMulti ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a TerrainLayer in a 16-byte block, resolving the id on first use.
        /// </summary>
        public void PushgameaiclientAction_TerrainLayer(RealStatePtr L, game.ai.client.Action_TerrainLayer val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_TerrainLayer_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_TerrainLayer_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_TerrainLayer), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            pval = LuaAPI.xlua_pushstruct(L, 16, gameaiclientAction_TerrainLayer_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_TerrainLayer ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a TerrainLayer, unpacking from offset 0 for a matching userdata or converting a
        /// table or other value.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_TerrainLayer val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_TerrainLayer_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_TerrainLayer");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_TerrainLayer");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_TerrainLayer)objectCasters.GetCaster(typeof(game.ai.client.Action_TerrainLayer))(L, index, null);
            }
        }
        /// <summary>
        /// Rewrites an existing TerrainLayer block with val after checking its id.
        /// </summary>
        public void UpdategameaiclientAction_TerrainLayer(RealStatePtr L, int index, game.ai.client.Action_TerrainLayer val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_TerrainLayer_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_TerrainLayer");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.Pack(CopyByValue.instance, udata, 0, val))
                {
                    throw new Exception("pack fail for game.ai.client.Action_TerrainLayer ,value=" + val);
                }
            }
            else
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }
        }
        /// <summary>
        /// Pushes a TimeScale in a 36-byte block. Its tag separates it from FireDone and HitInfo,
        /// which use blocks of the same size.
        /// </summary>
        public void PushgameaiclientAction_TimeScale(RealStatePtr L, game.ai.client.Action_TimeScale val)
        {
            IntPtr pval;
            if (this.gameaiclientAction_TimeScale_TypeID == -1)
            {
                bool is_delegated;
                this.gameaiclientAction_TimeScale_TypeID = this.getTypeId(L, typeof(game.ai.client.Action_TimeScale), out is_delegated, ObjectTranslator.LOGLEVEL.WARN);
            }
            pval = LuaAPI.xlua_pushstruct(L, 36, gameaiclientAction_TimeScale_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, pval, 0, val))
            {
                throw new Exception("pack fail fail for game.ai.client.Action_TimeScale ,value=" + val);
            }
        }
        /// <summary>
        /// Reads a TimeScale from index. A userdata needs the TimeScale id; tables and other values
        /// are converted without any id check.
        /// </summary>
        public void Get(RealStatePtr L, int index, out game.ai.client.Action_TimeScale val)
        {
            LuaTypes lua_type = LuaAPI.lua_type(L, index);
            if (lua_type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != this.gameaiclientAction_TimeScale_TypeID)
                {
                    throw new Exception("invalid userdata for game.ai.client.Action_TimeScale");
                }
                IntPtr udata = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, udata, 0, out val))
                {
                    throw new Exception("unpack fail for game.ai.client.Action_TimeScale");
                }
            }
            else if (lua_type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (game.ai.client.Action_TimeScale)objectCasters.GetCaster(typeof(game.ai.client.Action_TimeScale))(L, index, null);
            }
        }
    }
}
