/*
 * Moves a fixed set of game value types between C# and a Lua state without boxing them into
 * ordinary objects. Each type gets a Push that writes the value into a new typed userdata, a Get
 * that reads it back, and most also get an Update that overwrites an existing userdata in place.
 * Type ids are looked up lazily on the first Push and kept in per-translator int fields that start
 * at -1; Get and Update compare a userdata's id against those fields as they stand. Enum pushes
 * also keep one userdata per numeric value in a table held through a registry reference, so
 * pushing the same value twice gives the same Lua object. Type mismatches and failed packs or
 * unpacks on userdata buffers are reported by throwing.
 */
namespace XLua
{
    using System;
    using XLua;
    using LuaAPI = XLua.LuaDLL.Lua;
    using RealStatePtr = System.IntPtr;

    public sealed partial class WrapPusher : XLua.ObjectTranslator
    {
        /// <summary>
        /// Cached Lua type id for each type, where -1 means not yet looked up. Only the matching
        /// Push assigns it, through getTypeId on its first call. The Get and Update methods read it
        /// without assigning it, so their userdata check compares against whatever id is cached at
        /// that moment.
        /// </summary>
        int dlaiAction_DisplayPrefab_TypeID = -1;
        int dlaiAction_SkillName_TypeID = -1;
        int pureutilstweenEaseType_TypeID = -1;
        /// <summary>
        /// Registry reference to the enum's Lua table, which also serves as a cache keyed by the
        /// enum's integer value; -1 means not yet created. It is created in the same branch that
        /// first sets the matching _TypeID, so the two fields become valid together and stay valid
        /// for the life of this translator.
        /// </summary>
        int pureutilstweenEaseType_EnumRef = -1;
        int pureutilstweenTweenGroupMode_TypeID = -1;
        int pureutilstweenTweenGroupMode_EnumRef = -1;
        int pureutilstweenTweenParamater_TypeID = -1;
        int pureutilstweenTweenParamater_EnumRef = -1;
        int pureutilstweenTweenState_TypeID = -1;
        int pureutilstweenTweenState_EnumRef = -1;
        int pureutilsmathToolsHashCode_TypeID = -1;
        int pureutilsinputButtonStatus_TypeID = -1;
        int pureutilsinputButtonStatus_EnumRef = -1;
        int pureuiMovieEvent_TypeID = -1;
        int pureuiMovieEvent_EnumRef = -1;
        int pureuiUITweenParameter_TypeID = -1;
        int pureuiUITweenParameter_EnumRef = -1;
        int pureuiPRepeatImage_DllDirection_TypeID = -1;
        int pureuiPRepeatImage_DllDirection_EnumRef = -1;
        int UnityEngineVector2_TypeID = -1;
        int UnityEngineVector3_TypeID = -1;
        int UnityEngineVector4_TypeID = -1;
        int UnityEngineColor_TypeID = -1;
        int UnityEngineQuaternion_TypeID = -1;
        int UnityEngineRay_TypeID = -1;
        int UnityEngineBounds_TypeID = -1;
        int UnityEngineRay2D_TypeID = -1;
        int gameuiScrollVO_TypeID = -1;
        int gamesceneSceneSpecialMode_TypeID = -1;
        int gamesceneSceneSpecialMode_EnumRef = -1;
        int gameaipersonalityNpcPropertyUnit_TypeID = -1;
        int gameaimachineAttackSkillMessage_TypeID = -1;
        int gameaimachinevoAnimVO_TypeID = -1;
        int gameaimachinevoComboVO_TypeID = -1;
        int gameaimachinevoFightResult_TypeID = -1;
        int gameaimachinevoFxBuffVO_TypeID = -1;
        int gameaimachinevoSkillCeoffModifier_TypeID = -1;
        int gameaimachinevoSkillRetrieverInfo_TypeID = -1;
        int gameaientityOperationCode_TypeID = -1;
        int gameaientityOperationCode_EnumRef = -1;
        int gameaientityOperationSource_TypeID = -1;
        int gameaientityOperationSource_EnumRef = -1;
        int gameaientityOperationVO_TypeID = -1;
        int gameaientityRenderSlot_TypeID = -1;
        int gameaiclientAction_AIMode_TypeID = -1;
        int gameaiclientAction_Animation_TypeID = -1;
        int gameaiclientAction_AutoMode_TypeID = -1;
        int gameaiclientAction_BoneVisible_TypeID = -1;
        int gameaiclientAction_BuffControl_TypeID = -1;
        int gameaiclientAction_BuffShow_TypeID = -1;
        int gameaiclientAction_BulletAdd_TypeID = -1;
        int gameaiclientAction_BulletBind_TypeID = -1;
        int gameaiclientAction_BulletTransform_TypeID = -1;
        int gameaiclientAction_DeadFall_TypeID = -1;
        int gameaiclientAction_FireDone_TypeID = -1;
        int gameaiclientAction_HitColor_TypeID = -1;
        int gameaiclientAction_HitInfo_TypeID = -1;
        int gameaiclientAction_IOLock_TypeID = -1;
        int gameaiclientAction_PhysicMode_TypeID = -1;
        int gameaiclientAction_RemoveEntity_TypeID = -1;
        int gameaiclientAction_ShaderSlot_TypeID = -1;
        int gameaiclientAction_SkillLocate_TypeID = -1;
        int gameaiclientAction_SpeakBubble_TypeID = -1;
        int gameaiclientAction_SpeedMulti_TypeID = -1;
        int gameaiclientAction_TerrainLayer_TypeID = -1;
        int gameaiclientAction_TimeScale_TypeID = -1;
        int gameaiclientAction_Transform_TypeID = -1;
        int pureutilstweenEasePathType_TypeID = -1;
        int pureutilstweenEasePathType_EnumRef = -1;
        int pureutilstweenTweenDirection_TypeID = -1;
        int pureutilstweenTweenDirection_EnumRef = -1;
        int pureutilstweenTweenTargetMode_TypeID = -1;
        int pureutilstweenTweenTargetMode_EnumRef = -1;
        int pureuiNumberField_DllNumberChangeMode_TypeID = -1;
        int pureuiNumberField_DllNumberChangeMode_EnumRef = -1;

        /// <summary>
        /// Adds no state of its own beyond the base translator built from the same environment and
        /// state. Every cache field starts at -1 per instance, so each translator does its own
        /// type-id lookups and builds its own enum caches.
        /// </summary>
        public WrapPusher(LuaEnv luaenv, RealStatePtr L) : base(luaenv, L)
        {
        }

        /// <summary>
        /// Read-only static accessor that returns the static field as it is and does no work of its
        /// own.
        /// </summary>
        static IniterAdderdlaiAction_DisplayPrefab IniterAdderdlaiAction_DisplayPrefab_dumb_obj
        {
            get { return s_IniterAdderdlaiAction_DisplayPrefab_dumb_obj; }
        }

        /// <summary>
        /// Pushes val onto L as a new typed userdata and leaves it on top of the stack. On the
        /// first call the type id is fetched and cached, and later calls reuse it. xlua_pushstruct
        /// allocates a buffer of the given byte count, tags it with the id and pushes it. Pack then
        /// copies val into that buffer from offset 0. If Pack returns false, the userdata is
        /// already on the stack when the exception is thrown.
        /// </summary>
        public void PushdlaiAction_DisplayPrefab(RealStatePtr L, dorlabex.ai.Action_DisplayPrefab val)
        {
            if (dlaiAction_DisplayPrefab_TypeID == -1)
            {
                bool is_first;
                dlaiAction_DisplayPrefab_TypeID = getTypeId(L, typeof(dorlabex.ai.Action_DisplayPrefab), out is_first, LOGLEVEL.WARN);
            }
            // The byte count must cover everything Pack writes for this struct from offset 0, so a
            // change to the struct's packed fields needs a matching change to this number.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 36, dlaiAction_DisplayPrefab_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for dl.ai.Action_DisplayPrefab ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Reads the value at index in one of three ways, chosen by its Lua type. A userdata must
        /// carry this struct's cached type id and is unpacked from its buffer. A table is read by
        /// the PackUnpack overload that takes this translator and the stack position. Anything else
        /// goes through the registered caster and is unboxed. A userdata of any other type throws
        /// instead of falling through to the caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out dorlabex.ai.Action_DisplayPrefab val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != dlaiAction_DisplayPrefab_TypeID)
                {
                    throw new Exception("invalid userdata for dl.ai.Action_DisplayPrefab");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for dl.ai.Action_DisplayPrefab");
                }
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                // Lets Lua pass a plain table in place of a userdata. This overload receives the
                // translator and the index instead of a raw buffer.
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                // The cast unboxes the caster's result. A null result throws
                // NullReferenceException, and a boxed object of another type throws
                // InvalidCastException.
                val = (dorlabex.ai.Action_DisplayPrefab)objectCasters.GetCaster(typeof(dorlabex.ai.Action_DisplayPrefab))(L, index, null);
            }
        }

        /// <summary>
        /// Overwrites the bytes of an existing userdata at index with val. Every Lua reference to
        /// that userdata then sees the new value, and nothing new is pushed. Only a userdata tagged
        /// with this struct's cached id is accepted. Tables and other values throw because they
        /// have no buffer to write into, and the stack is left unchanged.
        /// </summary>
        public void UpdatedlaiAction_DisplayPrefab(RealStatePtr L, int index, dorlabex.ai.Action_DisplayPrefab val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != dlaiAction_DisplayPrefab_TypeID)
            {
                throw new Exception("invalid userdata for dl.ai.Action_DisplayPrefab");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail for dl.ai.Action_DisplayPrefab ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same flow as PushdlaiAction_DisplayPrefab, with its own cached id and its own buffer
        /// size, which again must match what Pack writes for this struct.
        /// </summary>
        public void PushdlaiAction_SkillName(RealStatePtr L, dorlabex.ai.Action_SkillName val)
        {
            if (dlaiAction_SkillName_TypeID == -1)
            {
                bool is_first;
                dlaiAction_SkillName_TypeID = getTypeId(L, typeof(dorlabex.ai.Action_SkillName), out is_first, LOGLEVEL.WARN);
            }
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 28, dlaiAction_SkillName_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for dl.ai.Action_SkillName ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same three-way dispatch as the Action_DisplayPrefab overload: checked userdata, then
        /// table, then caster. Overload resolution on the out parameter's type picks this method.
        /// </summary>
        public void Get(RealStatePtr L, int index, out dorlabex.ai.Action_SkillName val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != dlaiAction_SkillName_TypeID)
                {
                    throw new Exception("invalid userdata for dl.ai.Action_SkillName");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for dl.ai.Action_SkillName");
                }
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (dorlabex.ai.Action_SkillName)objectCasters.GetCaster(typeof(dorlabex.ai.Action_SkillName))(L, index, null);
            }
        }

        /// <summary>
        /// In-place overwrite with the same checks as the other struct updates: the value must be a
        /// userdata carrying this struct's cached id.
        /// </summary>
        public void UpdatedlaiAction_SkillName(RealStatePtr L, int index, dorlabex.ai.Action_SkillName val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != dlaiAction_SkillName_TypeID)
            {
                throw new Exception("invalid userdata for dl.ai.Action_SkillName");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail for dl.ai.Action_SkillName ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Pushes an enum value and reuses one userdata per integer value. The first call fetches
        /// the type id and, in the same branch, loads the enum's C# table onto the stack. luaL_ref
        /// then pops that table and stores it in the registry. xlua_tryget_cachedud looks up
        /// (int)val in that table. When it returns 1, the cached userdata has been pushed and
        /// nothing more is needed. Otherwise a fresh userdata holding (int)val is created and
        /// stored in the table under that value.
        /// </summary>
        public void PushpureutilstweenEaseType(RealStatePtr L, pure.utils.tween.EaseType val)
        {
            if (pureutilstweenEaseType_TypeID == -1)
            {
                bool is_first;
                pureutilstweenEaseType_TypeID = getTypeId(L, typeof(pure.utils.tween.EaseType), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenEaseType_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.EaseType));
                    pureutilstweenEaseType_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenEaseType_EnumRef) == 1)
            {
                return;
            }
            // The enum is stored as its int value, so the buffer holds a single int at offset 0,
            // and Get reads it back the same way.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenEaseType_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for pure.utils.tween.EaseType ,value=" + val.ToString());
            }
            // Stack trace for val = 3, starting with the new userdata u on top. getref gives [u,
            // T]. pushvalue(-2) gives [u, T, u]. rawseti(-2, 3) sets T[3] = u and pops the copy,
            // giving [u, T]. pop(1) leaves [u], so the caller receives u and the next push of 3 is
            // served from the cache.
            LuaAPI.lua_getref(L, pureutilstweenEaseType_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Enums have no table form. A userdata must carry the enum's cached type id, and its
        /// single int is cast back to the enum. The cast does no range check, so an int outside the
        /// declared members still becomes an enum value. Any other Lua value, such as a plain
        /// number, goes to the registered caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.EaseType val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenEaseType_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.EaseType");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int e;
                if (!CopyByValue.instance.UnPack(buff, 0, out e)) {
                    throw new Exception("unpack fail for pure.utils.tween.EaseType");
                }
                val = (pure.utils.tween.EaseType)e;
            }
            else
            {
                val = (pure.utils.tween.EaseType)objectCasters.GetCaster(typeof(pure.utils.tween.EaseType))(L, index, null);
            }
        }

        /// <summary>
        /// Writes val's int into an existing enum userdata. Push hands out one cached userdata per
        /// value, so overwriting that userdata also changes the object that later pushes of its old
        /// value take from the cache.
        /// </summary>
        public void UpdatepureutilstweenEaseType(RealStatePtr L, int index, pure.utils.tween.EaseType val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenEaseType_TypeID)
            {
                throw new Exception("invalid userdata for pure.utils.tween.EaseType");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail for pure.utils.tween.EaseType ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same caching scheme as PushpureutilstweenEaseType. This enum has its own id and its own
        /// registry table, so values of different enums never share cache entries even when their
        /// integers are equal.
        /// </summary>
        public void PushpureutilstweenTweenGroupMode(RealStatePtr L, pure.utils.tween.TweenGroupMode val)
        {
            if (pureutilstweenTweenGroupMode_TypeID == -1)
            {
                bool is_first;
                pureutilstweenTweenGroupMode_TypeID = getTypeId(L, typeof(pure.utils.tween.TweenGroupMode), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenTweenGroupMode_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.TweenGroupMode));
                    pureutilstweenTweenGroupMode_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            // A return of 1 means the cached userdata is already on the stack. Returning here
            // keeps the net effect at exactly one pushed value, the same as the uncached path.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenTweenGroupMode_EnumRef) == 1)
            {
                return;
            }
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenTweenGroupMode_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for pure.utils.tween.TweenGroupMode ,value=" + val.ToString());
            }
            LuaAPI.lua_getref(L, pureutilstweenTweenGroupMode_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Userdata with the matching id is unpacked to an int and cast. Every other Lua value is
        /// converted by the registered caster, whose result is unboxed to the enum.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.TweenGroupMode val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenGroupMode_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenGroupMode");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int e;
                if (!CopyByValue.instance.UnPack(buff, 0, out e)) {
                    throw new Exception("unpack fail for pure.utils.tween.TweenGroupMode");
                }
                val = (pure.utils.tween.TweenGroupMode)e;
            }
            else
            {
                val = (pure.utils.tween.TweenGroupMode)objectCasters.GetCaster(typeof(pure.utils.tween.TweenGroupMode))(L, index, null);
            }
        }

        /// <summary>
        /// Accepts only a userdata tagged with this enum's cached id and overwrites its int in
        /// place, leaving the stack as it was.
        /// </summary>
        public void UpdatepureutilstweenTweenGroupMode(RealStatePtr L, int index, pure.utils.tween.TweenGroupMode val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenGroupMode_TypeID)
            {
                throw new Exception("invalid userdata for pure.utils.tween.TweenGroupMode");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail for pure.utils.tween.TweenGroupMode ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same cache-or-create flow as the other enum pushes. The table reference is created once
        /// and then reused for every later push from this translator.
        /// </summary>
        public void PushpureutilstweenTweenParamater(RealStatePtr L, pure.utils.tween.TweenParamater val)
        {
            if (pureutilstweenTweenParamater_TypeID == -1)
            {
                bool is_first;
                pureutilstweenTweenParamater_TypeID = getTypeId(L, typeof(pure.utils.tween.TweenParamater), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenTweenParamater_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.TweenParamater));
                    pureutilstweenTweenParamater_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenTweenParamater_EnumRef) == 1)
            {
                return;
            }
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenTweenParamater_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for pure.utils.tween.TweenParamater ,value=" + val.ToString());
            }
            // Stores the new userdata in the cache table under its integer value and leaves only
            // the userdata on the stack, as traced for EaseType.
            LuaAPI.lua_getref(L, pureutilstweenTweenParamater_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Userdata path is checked by type id and unpacked as one int. Other values fall back to
        /// the caster, and a null from it throws on unboxing.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.TweenParamater val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenParamater_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenParamater");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int e;
                if (!CopyByValue.instance.UnPack(buff, 0, out e)) {
                    throw new Exception("unpack fail for pure.utils.tween.TweenParamater");
                }
                val = (pure.utils.tween.TweenParamater)e;
            }
            else
            {
                val = (pure.utils.tween.TweenParamater)objectCasters.GetCaster(typeof(pure.utils.tween.TweenParamater))(L, index, null);
            }
        }

        /// <summary>
        /// In-place update of an enum userdata. Throws for a non-userdata value or for a userdata
        /// whose id differs from the cached one.
        /// </summary>
        public void UpdatepureutilstweenTweenParamater(RealStatePtr L, int index, pure.utils.tween.TweenParamater val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenParamater_TypeID)
            {
                throw new Exception("invalid userdata for pure.utils.tween.TweenParamater");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail for pure.utils.tween.TweenParamater ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same cache-or-create flow as the other enum pushes, keyed by (int)val in this enum's own
        /// registry table.
        /// </summary>
        public void PushpureutilstweenTweenState(RealStatePtr L, pure.utils.tween.TweenState val)
        {
            if (pureutilstweenTweenState_TypeID == -1)
            {
                bool is_first;
                pureutilstweenTweenState_TypeID = getTypeId(L, typeof(pure.utils.tween.TweenState), out is_first, LOGLEVEL.WARN);
                if (pureutilstweenTweenState_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.tween.TweenState));
                    pureutilstweenTweenState_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            // When the value was pushed before, the shared userdata is reused, so Lua can compare
            // two pushes of the same value by identity.
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilstweenTweenState_EnumRef) == 1)
            {
                return;
            }
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilstweenTweenState_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for pure.utils.tween.TweenState ,value=" + val.ToString());
            }
            LuaAPI.lua_getref(L, pureutilstweenTweenState_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Reads the int from a matching userdata and casts it. Any non-userdata value goes through
        /// the registered caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.tween.TweenState val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenState_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.tween.TweenState");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int e;
                if (!CopyByValue.instance.UnPack(buff, 0, out e)) {
                    throw new Exception("unpack fail for pure.utils.tween.TweenState");
                }
                val = (pure.utils.tween.TweenState)e;
            }
            else
            {
                val = (pure.utils.tween.TweenState)objectCasters.GetCaster(typeof(pure.utils.tween.TweenState))(L, index, null);
            }
        }

        /// <summary>
        /// Overwrites the stored int of an existing TweenState userdata. The type check uses the id
        /// cached by the first push.
        /// </summary>
        public void UpdatepureutilstweenTweenState(RealStatePtr L, int index, pure.utils.tween.TweenState val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != pureutilstweenTweenState_TypeID)
            {
                throw new Exception("invalid userdata for pure.utils.tween.TweenState");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail for pure.utils.tween.TweenState ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Struct push with no per-value cache: every call allocates a new userdata of the given
        /// size and packs val from offset 0.
        /// </summary>
        public void PushpureutilsmathToolsHashCode(RealStatePtr L, pure.utils.mathTools.HashCode val)
        {
            if (pureutilsmathToolsHashCode_TypeID == -1)
            {
                bool is_first;
                pureutilsmathToolsHashCode_TypeID = getTypeId(L, typeof(pure.utils.mathTools.HashCode), out is_first, LOGLEVEL.WARN);
            }
            // The byte count passed here must be enough for the packed form of this struct,
            // because Pack writes directly into this buffer.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 16, pureutilsmathToolsHashCode_TypeID);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail fail for pure.utils.mathTools.HashCode ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same three-way dispatch as the other struct readers. Userdata must match the cached id,
        /// tables go through the translator-aware UnPack, and everything else goes through the
        /// caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.mathTools.HashCode val)
        {
            LuaTypes type = LuaAPI.lua_type(L, index);
            if (type == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilsmathToolsHashCode_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.mathTools.HashCode");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                if (!PackUnpack.UnPack(CopyByValue.instance, buff, 0, out val)) {
                    throw new Exception("unpack fail for pure.utils.mathTools.HashCode");
                }
            }
            else if (type == LuaTypes.LUA_TTABLE)
            {
                PackUnpack.UnPack(CopyByValue.instance, this, L, index, out val);
            }
            else
            {
                val = (pure.utils.mathTools.HashCode)objectCasters.GetCaster(typeof(pure.utils.mathTools.HashCode))(L, index, null);
            }
        }

        /// <summary>
        /// Overwrites an existing HashCode userdata with val. It throws if the value is not
        /// userdata or carries a different type id.
        /// </summary>
        public void UpdatepureutilsmathToolsHashCode(RealStatePtr L, int index, pure.utils.mathTools.HashCode val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != pureutilsmathToolsHashCode_TypeID)
            {
                throw new Exception("invalid userdata for pure.utils.mathTools.HashCode");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!PackUnpack.Pack(CopyByValue.instance, buff, 0, val)) {
                throw new Exception("pack fail for pure.utils.mathTools.HashCode ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same cache-or-create flow as the other enum pushes. The first call sets both the type id
        /// and this enum's registry table.
        /// </summary>
        public void PushpureutilsinputButtonStatus(RealStatePtr L, pure.utils.input.ButtonStatus val)
        {
            if (pureutilsinputButtonStatus_TypeID == -1)
            {
                bool is_first;
                pureutilsinputButtonStatus_TypeID = getTypeId(L, typeof(pure.utils.input.ButtonStatus), out is_first, LOGLEVEL.WARN);
                if (pureutilsinputButtonStatus_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.utils.input.ButtonStatus));
                    pureutilsinputButtonStatus_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureutilsinputButtonStatus_EnumRef) == 1)
            {
                return;
            }
            // Reached only on a cache miss. The userdata created here is stored in the table
            // below, so this branch runs at most once per distinct value for as long as that table
            // entry remains.
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureutilsinputButtonStatus_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for pure.utils.input.ButtonStatus ,value=" + val.ToString());
            }
            LuaAPI.lua_getref(L, pureutilsinputButtonStatus_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// A matching userdata is unpacked to an int and cast without a range check. Other Lua
        /// values are converted by the caster.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.utils.input.ButtonStatus val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureutilsinputButtonStatus_TypeID)
                {
                    throw new Exception("invalid userdata for pure.utils.input.ButtonStatus");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int e;
                if (!CopyByValue.instance.UnPack(buff, 0, out e)) {
                    throw new Exception("unpack fail for pure.utils.input.ButtonStatus");
                }
                val = (pure.utils.input.ButtonStatus)e;
            }
            else
            {
                val = (pure.utils.input.ButtonStatus)objectCasters.GetCaster(typeof(pure.utils.input.ButtonStatus))(L, index, null);
            }
        }

        /// <summary>
        /// Only existing ButtonStatus userdata can be updated, because the new int is written into
        /// that userdata's buffer.
        /// </summary>
        public void UpdatepureutilsinputButtonStatus(RealStatePtr L, int index, pure.utils.input.ButtonStatus val)
        {
            if (LuaAPI.lua_type(L, index) != LuaTypes.LUA_TUSERDATA)
            {
                throw new Exception("try to update a data with lua type:" + LuaAPI.lua_type(L, index));
            }

            if (LuaAPI.xlua_gettypeid(L, index) != pureutilsinputButtonStatus_TypeID)
            {
                throw new Exception("invalid userdata for pure.utils.input.ButtonStatus");
            }

            IntPtr buff = LuaAPI.lua_touserdata(L, index);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail for pure.utils.input.ButtonStatus ,value=" + val.ToString());
            }
        }

        /// <summary>
        /// Same cache-or-create flow as the other enum pushes. The enum's table is loaded and
        /// referenced once, on the first push.
        /// </summary>
        public void PushpureuiMovieEvent(RealStatePtr L, pure.ui.MovieEvent val)
        {
            if (pureuiMovieEvent_TypeID == -1)
            {
                bool is_first;
                pureuiMovieEvent_TypeID = getTypeId(L, typeof(pure.ui.MovieEvent), out is_first, LOGLEVEL.WARN);
                if (pureuiMovieEvent_EnumRef == -1)
                {
                    Utils.LoadCSTable(L, typeof(pure.ui.MovieEvent));
                    pureuiMovieEvent_EnumRef = LuaAPI.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                }
            }
            if (LuaAPI.xlua_tryget_cachedud(L, (int)val, pureuiMovieEvent_EnumRef) == 1)
            {
                return;
            }
            IntPtr buff = LuaAPI.xlua_pushstruct(L, 4, pureuiMovieEvent_TypeID);
            if (!CopyByValue.instance.Pack(buff, 0, (int)val)) {
                throw new Exception("pack fail fail for pure.ui.MovieEvent ,value=" + val.ToString());
            }
            // Caches the new userdata under (int)val in MovieEvent's table, then pops the table so
            // only the userdata is left for the caller.
            LuaAPI.lua_getref(L, pureuiMovieEvent_EnumRef);
            LuaAPI.lua_pushvalue(L, -2);
            LuaAPI.xlua_rawseti(L, -2, (int)val);
            LuaAPI.lua_pop(L, 1);
        }

        /// <summary>
        /// Reads a MovieEvent from userdata with a matching id, or else through the registered
        /// caster. A userdata with another id throws rather than falling back.
        /// </summary>
        public void Get(RealStatePtr L, int index, out pure.ui.MovieEvent val)
        {
            if (LuaAPI.lua_type(L, index) == LuaTypes.LUA_TUSERDATA)
            {
                if (LuaAPI.xlua_gettypeid(L, index) != pureuiMovieEvent_TypeID)
                {
                    throw new Exception("invalid userdata for pure.ui.MovieEvent");
                }

                IntPtr buff = LuaAPI.lua_touserdata(L, index);
                int e;
                if (!CopyByValue.instance.UnPack(buff, 0, out e)) {
                    throw new Exception("unpack fail for pure.ui.MovieEvent");
                }
                val = (pure.ui.MovieEvent)e;
            }
            else
            {
                // The caster handles non-userdata input such as plain numbers. Its boxed result is
                // unboxed to the enum, so a null result throws NullReferenceException.
                val = (pure.ui.MovieEvent)objectCasters.GetCaster(typeof(pure.ui.MovieEvent))(L, index, null);
            }
        }
    }
}
