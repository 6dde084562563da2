/*
 * Converts a set of value types between three forms used by the Lua bridge: a Lua table on the
 * stack, a raw memory buffer addressed by byte offset, and the C# struct itself. Each type gets
 * three overloads. A table reader looks up each named key and hands the pushed value to the
 * ObjectTranslator. A Pack writes the members at fixed offsets, and a buffer UnPack reads them
 * back from the same offsets. Composite types call the overloads of their parts, so the 16-byte
 * HashCode layout and the 12-byte float3 layout set the offsets of the structs that embed them,
 * and the buffer methods stop and return false at the first failed write or read.
 */
using System;
using XLua;
using RealStatePtr = System.IntPtr;

namespace XLua
{
    /// <summary>
    /// Holds only extension methods on CopyByValue and keeps no state of its own. Calls written as
    /// Pack(cbv, ...) or UnPack(cbv, ...) bind straight to the overloads in this class. Calls
    /// written as cbv.Pack(...) go through normal C# overload resolution, which prefers an instance
    /// method of CopyByValue over any extension method here.
    /// </summary>
    public static class PackUnpack
    {
        
        /// <summary>
        /// Reads a Lua table at stack index idx into the struct, one key at a time. Keys missing
        /// from the table keep their default. For example, a table holding only prefab yields
        /// position (0,0,0) and duetime 0.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out dorlabex.ai.Action_DisplayPrefab val)
        {
            // An out parameter must be assigned before it is used. Setting the default first also
            // means that any key the table lacks reads as zero.
            val = default(dorlabex.ai.Action_DisplayPrefab);
            // top records the stack height before any key is loaded. Each LoadField leaves its
            // value one slot above, so top + 1 addresses it for every key in turn.
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            // The pop runs whether or not the key was found. It returns the stack to height top,
            // so the next key again lands at top + 1 and the caller's stack comes back unchanged.
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "position"))
                translator.Get(L, top + 1, out val.position);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duetime"))
                translator.Get(L, top + 1, out val.duetime);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes prefab at +0 through the HashCode-sized overload, which takes 16 bytes (+0 to
		/// +15). position follows as three floats at +16 to +27, and duetime sits at +28. With a
		/// base offset of 100, duetime lands at 128.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, dorlabex.ai.Action_DisplayPrefab field)
        {
            // Pack(cbv, ...) binds directly to an overload in this class for the prefab member,
            // not to a CopyByValue instance method.
            if (!Pack(cbv, buff, offset, field.prefab))
                return false;
            // position starts at +16 because the prefab before it spans 16 bytes. If that size
            // changed, every offset after it would have to move.
            if (!Pack(cbv, buff, offset+16, field.position))
                return false;
            // Returns at the first false. Bytes already written for prefab and position stay in
            // the buffer.
            if (!cbv.Pack(buff, offset+28, field.duetime))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads back the layout Pack writes: prefab at +0, position at +16, duetime at +28. The
        /// offsets here and in Pack must match, or values land in the wrong members.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out dorlabex.ai.Action_DisplayPrefab field)
        {
			// Assigned before the first early return because an out parameter must be definitely
			// assigned. If a read fails partway, the members after it stay zero.
			field = default(dorlabex.ai.Action_DisplayPrefab);
			if (!UnPack(cbv, buff, offset, out field.prefab))
                return false;
			if (!UnPack(cbv, buff, offset+16, out field.position))
                return false;
            if (!cbv.UnPack(buff, offset+28, out field.duetime))
                return false;
            return true;
        }
        
        /// <summary>
        /// Looks up the keys m0, m1, m2 and m3 and stores each one found into the member of the
        /// same name. Missing keys leave that member at zero.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out pure.utils.mathTools.HashCode val)
        {
            val = default(pure.utils.mathTools.HashCode);
            // The pushed value for each key is read at top + 1, which holds because each key's pop
            // restores the height to top.
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "m0"))
                translator.Get(L, top + 1, out val.m0);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "m1"))
                translator.Get(L, top + 1, out val.m1);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "m2"))
                translator.Get(L, top + 1, out val.m2);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "m3"))
                translator.Get(L, top + 1, out val.m3);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Places m0, m1, m2 and m3 in four 4-byte slots at +0, +4, +8 and +12, so the whole value
		/// spans 16 bytes. The prefab members elsewhere in this class are followed by 16-byte gaps
		/// that match this size.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, pure.utils.mathTools.HashCode field)
        {
            // A failure on m0 returns before anything else is written. A failure on m2 leaves m0
            // and m1 already in the buffer.
            if (!cbv.Pack(buff, offset, field.m0))
                return false;
            if (!cbv.Pack(buff, offset+4, field.m1))
                return false;
            if (!cbv.Pack(buff, offset+8, field.m2))
                return false;
            if (!cbv.Pack(buff, offset+12, field.m3))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads m0 to m3 from +0, +4, +8 and +12 in that order. If the read at +8 fails, m2 and m3
        /// remain zero in the returned value.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out pure.utils.mathTools.HashCode field)
        {
			field = default(pure.utils.mathTools.HashCode);
            if (!cbv.UnPack(buff, offset, out field.m0))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.m1))
                return false;
            if (!cbv.UnPack(buff, offset+8, out field.m2))
                return false;
            if (!cbv.UnPack(buff, offset+12, out field.m3))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys x, y and z; a table with only x = 1 gives (1,0,0). Each key is pushed,
        /// converted from top + 1 if present, then popped.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Vector3 val)
        {
            val = default(UnityEngine.Vector3);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "x"))
                translator.Get(L, top + 1, out val.x);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "y"))
                translator.Get(L, top + 1, out val.y);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "z"))
                translator.Get(L, top + 1, out val.z);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes all three components through a single native call. The layouts in this class
		/// treat that call as filling 12 bytes, which is why Ray puts direction at +12.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Vector3 field)
        {
            if (!LuaDLL.Lua.xlua_pack_float3(buff, offset, field.x, field.y, field.z))
                return false;

            return true;
        }
        
        /// <summary>
        /// The native call fills the locals, and field is only set from them after the call reports
        /// success. On failure field stays (0,0,0).
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Vector3 field)
        {
			field = default(UnityEngine.Vector3);
            // The locals start at zero so they hold a defined value before being passed as out
            // arguments to the native call.
            float _x = 0;
            float _y = 0;
            float _z = 0;
            if (!LuaDLL.Lua.xlua_unpack_float3(buff, offset, out _x, out _y, out _z))
                return false;
            // These assignments run only after a successful read, so a failed call never leaves a
            // half-filled vector.
            field.x = _x;
            field.y = _y;
            field.z = _z;
            return true;
        }
        
        /// <summary>
        /// Reads the keys prefab, duration and id into the matching members. Any key the table
        /// lacks stays at its default.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out dorlabex.ai.Action_SkillName val)
        {
            val = default(dorlabex.ai.Action_SkillName);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duration"))
                translator.Get(L, top + 1, out val.duration);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes prefab at +0 to +15, then duration at +16 and id at +20. For a base offset of 8,
		/// id goes to 28.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, dorlabex.ai.Action_SkillName field)
        {
            // The prefab member uses this class's own overload, so its 16-byte layout comes from
            // the HashCode-sized writer.
            if (!Pack(cbv, buff, offset, field.prefab))
                return false;
            if (!cbv.Pack(buff, offset+16, field.duration))
                return false;
            if (!cbv.Pack(buff, offset+20, field.id))
                return false;

            return true;
        }
        
        /// <summary>
        /// Uses the same offsets as Pack: prefab at +0, duration at +16, id at +20. A failed prefab
        /// read returns with duration and id still zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out dorlabex.ai.Action_SkillName field)
        {
			field = default(dorlabex.ai.Action_SkillName);
			if (!UnPack(cbv, buff, offset, out field.prefab))
                return false;
            if (!cbv.UnPack(buff, offset+16, out field.duration))
                return false;
            if (!cbv.UnPack(buff, offset+20, out field.id))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys x and y into the vector. A table with only y = 3 yields (0,3).
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Vector2 val)
        {
            val = default(UnityEngine.Vector2);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "x"))
                translator.Get(L, top + 1, out val.x);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "y"))
                translator.Get(L, top + 1, out val.y);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes both components with one native call. The 8-byte footprint this implies matches
		/// Ray2D, which places direction at +8.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Vector2 field)
        {
            if (!LuaDLL.Lua.xlua_pack_float2(buff, offset, field.x, field.y))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads into locals and copies them into field only when the native call succeeds.
        /// Otherwise field remains (0,0).
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Vector2 field)
        {
			field = default(UnityEngine.Vector2);
            float _x = 0;
            float _y = 0;
            if (!LuaDLL.Lua.xlua_unpack_float2(buff, offset, out _x, out _y))
                return false;
            field.x = _x;
            field.y = _y;
            return true;
        }
        
        /// <summary>
        /// Reads the keys x, y, z and w. Each missing key leaves its component at 0, so a table
        /// {x=1} gives (1,0,0,0).
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Vector4 val)
        {
            val = default(UnityEngine.Vector4);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "x"))
                translator.Get(L, top + 1, out val.x);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "y"))
                translator.Get(L, top + 1, out val.y);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "z"))
                translator.Get(L, top + 1, out val.z);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "w"))
                translator.Get(L, top + 1, out val.w);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes x, y, z and w in that order through the four-float native call.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Vector4 field)
        {
            if (!LuaDLL.Lua.xlua_pack_float4(buff, offset, field.x, field.y, field.z, field.w))
                return false;

            return true;
        }
        
        /// <summary>
        /// The four locals are copied into field only after a successful read. A failed call
        /// returns a zero vector.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Vector4 field)
        {
			field = default(UnityEngine.Vector4);
            float _x = 0;
            float _y = 0;
            float _z = 0;
            float _w = 0;
            if (!LuaDLL.Lua.xlua_unpack_float4(buff, offset, out _x, out _y, out _z, out _w))
                return false;
            field.x = _x;
            field.y = _y;
            field.z = _z;
            field.w = _w;
            return true;
        }
        
        /// <summary>
        /// Reads the keys r, g, b and a. A table without an a key yields alpha 0, not 1, because
        /// the value starts from default.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Color val)
        {
            val = default(UnityEngine.Color);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "r"))
                translator.Get(L, top + 1, out val.r);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "g"))
                translator.Get(L, top + 1, out val.g);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "b"))
                translator.Get(L, top + 1, out val.b);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "a"))
                translator.Get(L, top + 1, out val.a);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Uses the same four-float native call as Vector4 and Quaternion, in r, g, b, a order. The
		/// buffer holds no type tag, so only the overload chosen when reading decides whether those
		/// floats are a color, a vector or a rotation.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Color field)
        {
            if (!LuaDLL.Lua.xlua_pack_float4(buff, offset, field.r, field.g, field.b, field.a))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads four floats into locals and copies them into r, g, b and a only when the native
        /// call reports success.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Color field)
        {
			field = default(UnityEngine.Color);
            float _r = 0;
            float _g = 0;
            float _b = 0;
            float _a = 0;
            if (!LuaDLL.Lua.xlua_unpack_float4(buff, offset, out _r, out _g, out _b, out _a))
                return false;
            field.r = _r;
            field.g = _g;
            field.b = _b;
            field.a = _a;
            return true;
        }
        
        /// <summary>
        /// Reads the keys x, y, z and w into the quaternion's components. A missing w stays 0
        /// rather than the identity value 1.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Quaternion val)
        {
            val = default(UnityEngine.Quaternion);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "x"))
                translator.Get(L, top + 1, out val.x);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "y"))
                translator.Get(L, top + 1, out val.y);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "z"))
                translator.Get(L, top + 1, out val.z);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "w"))
                translator.Get(L, top + 1, out val.w);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes x, y, z and w through the four-float call with no normalisation, so the
		/// components go into the buffer exactly as they are held.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Quaternion field)
        {
            if (!LuaDLL.Lua.xlua_pack_float4(buff, offset, field.x, field.y, field.z, field.w))
                return false;

            return true;
        }
        
        /// <summary>
        /// Fills the quaternion's components from the locals only after the native call succeeds. A
        /// failed call returns all zeros.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Quaternion field)
        {
			field = default(UnityEngine.Quaternion);
            float _x = 0;
            float _y = 0;
            float _z = 0;
            float _w = 0;
            if (!LuaDLL.Lua.xlua_unpack_float4(buff, offset, out _x, out _y, out _z, out _w))
                return false;
            field.x = _x;
            field.y = _y;
            field.z = _z;
            field.w = _w;
            return true;
        }
        
        /// <summary>
        /// Reads the keys origin and direction. Each one is converted into a local Vector3 and then
        /// assigned to the Ray, because an out argument must be a variable.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Ray val)
        {
            val = default(UnityEngine.Ray);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "origin"))
            {
                // The local is the out target. Its starting value is replaced by translator.Get
                // before it is copied back.
                UnityEngine.Vector3 _tv = val.origin;
                translator.Get(L, top + 1, out _tv);
                // The value is written back only inside the found branch, so a missing key leaves
                // that half of the Ray at its default.
                val.origin = _tv;
            }
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "direction"))
            {
                UnityEngine.Vector3 _tv = val.direction;
                translator.Get(L, top + 1, out _tv);
                val.direction = _tv;
            }
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// origin occupies +0 to +11 and direction +12 to +23, both through the Vector3 overload.
		/// With base 40, direction starts at 52.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Ray field)
        {
            if (!Pack(cbv, buff, offset, field.origin))
                return false;
            if (!Pack(cbv, buff, offset+12, field.direction))
                return false;

            return true;
        }
        
        /// <summary>
        /// Each half is read into a local and assigned only if its read succeeds. If direction
        /// fails, origin has already been stored in field.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Ray field)
        {
			field = default(UnityEngine.Ray);
            UnityEngine.Vector3 _origin;
			_origin = field.origin;
            // Calls the Vector3 buffer overload in this class, so origin uses the same float3
            // layout that Pack wrote.
            if (!UnPack(cbv, buff, offset, out _origin))
                return false;
            field.origin = _origin;
            UnityEngine.Vector3 _direction;
			_direction = field.direction;
            if (!UnPack(cbv, buff, offset+12, out _direction))
                return false;
            field.direction = _direction;
            return true;
        }
        
        /// <summary>
        /// Reads the keys center and extents through locals, then sets them on the Bounds. Keys
        /// that are absent leave center or extents at zero.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Bounds val)
        {
            val = default(UnityEngine.Bounds);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "center"))
            {
                UnityEngine.Vector3 _tv = val.center;
                translator.Get(L, top + 1, out _tv);
                val.center = _tv;
            }
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "extents"))
            {
                UnityEngine.Vector3 _tv = val.extents;
                translator.Get(L, top + 1, out _tv);
                val.extents = _tv;
            }
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Stores the box as center and extents at +0 and +12. For a box from (0,0,0) to (2,2,2),
		/// that is center (1,1,1) and extents (1,1,1).
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Bounds field)
        {
            if (!Pack(cbv, buff, offset, field.center))
                return false;
            if (!Pack(cbv, buff, offset+12, field.extents))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads center from +0 and extents from +12 into locals and assigns each to field. A
        /// failed extents read returns after center is already set.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Bounds field)
        {
			field = default(UnityEngine.Bounds);
            UnityEngine.Vector3 _center;
			_center = field.center;
            if (!UnPack(cbv, buff, offset, out _center))
                return false;
            field.center = _center;
            UnityEngine.Vector3 _extents;
			_extents = field.extents;
            if (!UnPack(cbv, buff, offset+12, out _extents))
                return false;
            field.extents = _extents;
            return true;
        }
        
        /// <summary>
        /// Reads the keys origin and direction as Vector2 values through locals, then assigns them
        /// to the Ray2D.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out UnityEngine.Ray2D val)
        {
            val = default(UnityEngine.Ray2D);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "origin"))
            {
                UnityEngine.Vector2 _tv = val.origin;
                translator.Get(L, top + 1, out _tv);
                val.origin = _tv;
            }
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "direction"))
            {
                UnityEngine.Vector2 _tv = val.direction;
                translator.Get(L, top + 1, out _tv);
                val.direction = _tv;
            }
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// origin fills +0 to +7 and direction +8 to +15 through the Vector2 overload, 16 bytes in
		/// total.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, UnityEngine.Ray2D field)
        {
            if (!Pack(cbv, buff, offset, field.origin))
                return false;
            if (!Pack(cbv, buff, offset+8, field.direction))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads origin at +0 and direction at +8 into locals, assigning each only after its own
        /// read succeeds.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out UnityEngine.Ray2D field)
        {
			field = default(UnityEngine.Ray2D);
            UnityEngine.Vector2 _origin;
			_origin = field.origin;
            if (!UnPack(cbv, buff, offset, out _origin))
                return false;
            field.origin = _origin;
            UnityEngine.Vector2 _direction;
			_direction = field.direction;
            if (!UnPack(cbv, buff, offset+8, out _direction))
                return false;
            field.direction = _direction;
            return true;
        }
        
        /// <summary>
        /// Reads the keys min and size into the matching members. Missing keys remain zero.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ui.ScrollVO val)
        {
            val = default(game.ui.ScrollVO);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "min"))
                translator.Get(L, top + 1, out val.min);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "size"))
                translator.Get(L, top + 1, out val.size);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// min goes at +0 and size at +4, so the pair takes 8 bytes from the base offset.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ui.ScrollVO field)
        {
            if (!cbv.Pack(buff, offset, field.min))
                return false;
            if (!cbv.Pack(buff, offset+4, field.size))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads min from +0 and size from +4. A failed min read returns before size is touched.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ui.ScrollVO field)
        {
			field = default(game.ui.ScrollVO);
            if (!cbv.UnPack(buff, offset, out field.min))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.size))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys field and value. The member is named field, which is also the key looked
        /// up in the table.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.personality.NpcPropertyUnit val)
        {
            val = default(game.ai.personality.NpcPropertyUnit);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "field"))
                translator.Get(L, top + 1, out val.field);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "value"))
                translator.Get(L, top + 1, out val.value);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes the member field at +0 and value at +4. The parameter is also called field, so
		/// field.field is that member.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.personality.NpcPropertyUnit field)
        {
            if (!cbv.Pack(buff, offset, field.field))
                return false;
            if (!cbv.Pack(buff, offset+4, field.value))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads +0 into the member field and +4 into value, returning false at the first read that
        /// fails.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.personality.NpcPropertyUnit field)
        {
			field = default(game.ai.personality.NpcPropertyUnit);
            if (!cbv.UnPack(buff, offset, out field.field))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.value))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads five keys into the message: entityId, skillId, uuid, targetId and world. Each key
        /// found is converted from top + 1 by the translator.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.AttackSkillMessage val)
        {
            val = default(game.ai.machine.AttackSkillMessage);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "entityId"))
                translator.Get(L, top + 1, out val.entityId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "skillId"))
                translator.Get(L, top + 1, out val.skillId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "uuid"))
                translator.Get(L, top + 1, out val.uuid);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "targetId"))
                translator.Get(L, top + 1, out val.targetId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "world"))
                translator.Get(L, top + 1, out val.world);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Lays out entityId, skillId, uuid and targetId 8 bytes apart at +0, +8, +16 and +24, then
		/// world from +32.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.AttackSkillMessage field)
        {
            if (!cbv.Pack(buff, offset, field.entityId))
                return false;
            if (!cbv.Pack(buff, offset+8, field.skillId))
                return false;
            if (!cbv.Pack(buff, offset+16, field.uuid))
                return false;
            if (!cbv.Pack(buff, offset+24, field.targetId))
                return false;
            // world goes through one of this class's struct overloads rather than through
            // CopyByValue, so its layout matches the matching buffer reader below.
            if (!Pack(cbv, buff, offset+32, field.world))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads from the same offsets Pack uses: +0, +8, +16, +24, then world at +32. A failure on
        /// uuid leaves targetId and world zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.AttackSkillMessage field)
        {
			field = default(game.ai.machine.AttackSkillMessage);
			if (!cbv.UnPack(buff, offset, out field.entityId))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.skillId))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.uuid))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.targetId))
                return false;
			if (!UnPack(cbv, buff, offset+32, out field.world))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys type, name, value and duration into the matching members of the animation
        /// value.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.vo.AnimVO val)
        {
            val = default(game.ai.machine.vo.AnimVO);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "type"))
                translator.Get(L, top + 1, out val.type);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "name"))
                translator.Get(L, top + 1, out val.name);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "value"))
                translator.Get(L, top + 1, out val.value);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duration"))
                translator.Get(L, top + 1, out val.duration);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Four members in 4-byte steps: type +0, name +4, value +8, duration +12. From base 16,
		/// duration lands at 28.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.vo.AnimVO field)
        {
            if (!cbv.Pack(buff, offset, field.type))
                return false;
            if (!cbv.Pack(buff, offset+4, field.name))
                return false;
            if (!cbv.Pack(buff, offset+8, field.value))
                return false;
            if (!cbv.Pack(buff, offset+12, field.duration))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the four members from +0, +4, +8 and +12 in order. The first failing read ends the
        /// call with the later members still zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.vo.AnimVO field)
        {
			field = default(game.ai.machine.vo.AnimVO);
            if (!cbv.UnPack(buff, offset, out field.type))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.name))
                return false;
            if (!cbv.UnPack(buff, offset+8, out field.value))
                return false;
            if (!cbv.UnPack(buff, offset+12, out field.duration))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys type, id, duration and overlap. Keys absent from the table keep the
        /// default value.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.vo.ComboVO val)
        {
            val = default(game.ai.machine.vo.ComboVO);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "type"))
                translator.Get(L, top + 1, out val.type);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duration"))
                translator.Get(L, top + 1, out val.duration);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "overlap"))
                translator.Get(L, top + 1, out val.overlap);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Writes type at +0, id at +4, duration at +8 and overlap at +12, a 16-byte span.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.vo.ComboVO field)
        {
            if (!cbv.Pack(buff, offset, field.type))
                return false;
            if (!cbv.Pack(buff, offset+4, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.duration))
                return false;
            if (!cbv.Pack(buff, offset+12, field.overlap))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads back from +0, +4, +8 and +12, matching Pack. If id fails, duration and overlap
        /// stay zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.vo.ComboVO field)
        {
			field = default(game.ai.machine.vo.ComboVO);
            if (!cbv.UnPack(buff, offset, out field.type))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.id))
                return false;
            if (!cbv.UnPack(buff, offset+8, out field.duration))
                return false;
            if (!cbv.UnPack(buff, offset+12, out field.overlap))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys code and stunSpeed into the matching members.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.vo.FightResult val)
        {
            val = default(game.ai.machine.vo.FightResult);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "code"))
                translator.Get(L, top + 1, out val.code);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "stunSpeed"))
                translator.Get(L, top + 1, out val.stunSpeed);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// code at +0 and stunSpeed at +4. Nothing is written for stunSpeed if writing code fails.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.vo.FightResult field)
        {
            if (!cbv.Pack(buff, offset, field.code))
                return false;
            if (!cbv.Pack(buff, offset+4, field.stunSpeed))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads code from +0 and stunSpeed from +4, stopping at the first read that fails.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.vo.FightResult field)
        {
			field = default(game.ai.machine.vo.FightResult);
            if (!cbv.UnPack(buff, offset, out field.code))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.stunSpeed))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads hostId, targetId, buffId, duration and maxOverlay. Each key is looked up,
        /// converted if present, then popped.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.vo.FxBuffVO val)
        {
            val = default(game.ai.machine.vo.FxBuffVO);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "hostId"))
                translator.Get(L, top + 1, out val.hostId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "targetId"))
                translator.Get(L, top + 1, out val.targetId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "buffId"))
                translator.Get(L, top + 1, out val.buffId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duration"))
                translator.Get(L, top + 1, out val.duration);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "maxOverlay"))
                translator.Get(L, top + 1, out val.maxOverlay);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// hostId and targetId take 8 bytes each (+0, +8). buffId, duration and maxOverlay follow 4
		/// bytes apart at +16, +20 and +24.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.vo.FxBuffVO field)
        {
            if (!cbv.Pack(buff, offset, field.hostId))
                return false;
            if (!cbv.Pack(buff, offset+8, field.targetId))
                return false;
            if (!cbv.Pack(buff, offset+16, field.buffId))
                return false;
            if (!cbv.Pack(buff, offset+20, field.duration))
                return false;
            if (!cbv.Pack(buff, offset+24, field.maxOverlay))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads from +0, +8, +16, +20 and +24. These must track Pack's offsets exactly, since
        /// nothing else in the buffer marks where a member starts.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.vo.FxBuffVO field)
        {
			field = default(game.ai.machine.vo.FxBuffVO);
			if (!cbv.UnPack(buff, offset, out field.hostId))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.targetId))
                return false;
            if (!cbv.UnPack(buff, offset+16, out field.buffId))
                return false;
            if (!cbv.UnPack(buff, offset+20, out field.duration))
                return false;
            if (!cbv.UnPack(buff, offset+24, out field.maxOverlay))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys mode and value into the modifier.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.vo.SkillCeoffModifier val)
        {
            val = default(game.ai.machine.vo.SkillCeoffModifier);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "value"))
                translator.Get(L, top + 1, out val.value);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// mode at +0 and value at +4. Returns false without writing value when mode cannot be
		/// written.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.vo.SkillCeoffModifier field)
        {
            if (!cbv.Pack(buff, offset, field.mode))
                return false;
            if (!cbv.Pack(buff, offset+4, field.value))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads mode from +0 and value from +4, leaving value zero if the mode read fails.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.vo.SkillCeoffModifier field)
        {
			field = default(game.ai.machine.vo.SkillCeoffModifier);
            if (!cbv.UnPack(buff, offset, out field.mode))
                return false;
            if (!cbv.UnPack(buff, offset+4, out field.value))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads entityId, targetId, enterAttackTime and distance. Missing keys stay zero.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.machine.vo.SkillRetrieverInfo val)
        {
            val = default(game.ai.machine.vo.SkillRetrieverInfo);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "entityId"))
                translator.Get(L, top + 1, out val.entityId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "targetId"))
                translator.Get(L, top + 1, out val.targetId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "enterAttackTime"))
                translator.Get(L, top + 1, out val.enterAttackTime);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "distance"))
                translator.Get(L, top + 1, out val.distance);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Places the four members 8 bytes apart at +0, +8, +16 and +24. For base 0, distance
		/// starts at byte 24.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.machine.vo.SkillRetrieverInfo field)
        {
            if (!cbv.Pack(buff, offset, field.entityId))
                return false;
            if (!cbv.Pack(buff, offset+8, field.targetId))
                return false;
            if (!cbv.Pack(buff, offset+16, field.enterAttackTime))
                return false;
            if (!cbv.Pack(buff, offset+24, field.distance))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads back from +0, +8, +16 and +24 in order, returning at the first failure.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.machine.vo.SkillRetrieverInfo field)
        {
			field = default(game.ai.machine.vo.SkillRetrieverInfo);
			if (!cbv.UnPack(buff, offset, out field.entityId))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.targetId))
                return false;
            if (!cbv.UnPack(buff, offset+16, out field.enterAttackTime))
                return false;
            if (!cbv.UnPack(buff, offset+24, out field.distance))
                return false;
            return true;
        }
        
        /// <summary>
        /// The table keys do not all share the member names. Key code fills opcode, key action
        /// fills io, and key source fills opsource, while slot, slotSet, frame and world map by
        /// name.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.entity.OperationVO val)
        {
            val = default(game.ai.entity.OperationVO);
            int top = LuaDLL.Lua.lua_gettop(L);
            // The value under the key code is stored into opcode; the buffer methods below use a
            // member named code instead.
            if(Utils.LoadField(L, idx, "code"))
                translator.Get(L, top + 1, out val.opcode);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "slot"))
                translator.Get(L, top + 1, out val.slot);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "slotSet"))
                translator.Get(L, top + 1, out val.slotSet);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            // The key action is read into io, which the buffer reader also fills from the int at
            // +20.
            if(Utils.LoadField(L, idx, "action"))
                translator.Get(L, top + 1, out val.io);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "world"))
                translator.Get(L, top + 1, out val.world);
            LuaDLL.Lua.lua_pop(L, 1);
            // The key source is read into opsource, which the buffer methods carry as an int.
            if(Utils.LoadField(L, idx, "source"))
                translator.Get(L, top + 1, out val.opsource);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Layout: code +0, slot +4, slotSet +8, frame +12 with 8 bytes to +20, action +20, world
		/// +24 to +35, and opsource at +36 as an int.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.entity.OperationVO field)
        {
            if (!cbv.Pack(buff, offset, field.code))
                return false;
            if (!cbv.Pack(buff, offset+4, field.slot))
                return false;
            if (!cbv.Pack(buff, offset+8, field.slotSet))
                return false;
            if (!cbv.Pack(buff, offset+12, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+20, field.action))
                return false;
            // world at +24 goes through this class's overload. The next member starts 12 bytes
            // later at +36.
            if (!Pack(cbv, buff, offset+24, field.world))
                return false;
            // opsource is cast to int, so the buffer holds its numeric value. The reader casts it
            // back to OperationSource.
            if (!cbv.Pack(buff, offset+36, (int)field.opsource))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the same offsets Pack writes and turns the two enum-like members back from their
        /// int form.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.entity.OperationVO field)
        {
			field = default(game.ai.entity.OperationVO);
			// code is read into a local first and then assigned, since the member is set by
			// assignment here rather than passed as an out argument.
			if (!cbv.UnPack(buff, offset, out int code))
                return false;
            field.code = code;
			if (!cbv.UnPack(buff, offset+4, out field.slot))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.slotSet))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+20, out int action))
                return false;
            // The int from +20 is cast to pure.utils.input.IOAction and stored in io. Any int
            // value is accepted by the cast, including values with no named enum member.
            field.io = (pure.utils.input.IOAction)action;
			if (!UnPack(cbv, buff, offset+24, out field.world))
                return false;
            if (!cbv.UnPack(buff, offset+36, out int source))
                return false;
            // The int from +36 becomes an OperationSource by cast. A value written by Pack as
            // (int)opsource round-trips to the same member.
            field.opsource = (game.ai.entity.OperationSource)source;
            return true;
        }
        
        /// <summary>
        /// Reads index, display, bone, color and prefab. color is read through the translator into
        /// the slot's variant.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.entity.RenderSlot val)
        {
            // Starts from the default slot so any key the table lacks reads as zero, e.g. a table
            // with only bone gives index 0.
            val = default(game.ai.entity.RenderSlot);
            // Each of the five keys is pushed at top + 1 and popped afterwards, keeping the stack
            // height at top between keys.
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "index"))
                translator.Get(L, top + 1, out val.index);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "display"))
                translator.Get(L, top + 1, out val.display);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "bone"))
                translator.Get(L, top + 1, out val.bone);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "color"))
                translator.Get(L, top + 1, out val.variant);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// index, display, bone and variant take 4 bytes each (+0 to +12). prefab gets the 16 bytes
		/// from +16.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.entity.RenderSlot field)
        {
            if (!cbv.Pack(buff, offset, field.index))
                return false;
            if (!cbv.Pack(buff, offset+4, field.display))
                return false;
            if (!cbv.Pack(buff, offset+8, field.bone))
                return false;
            if (!cbv.Pack(buff, offset+12, field.variant))
                return false;
            if (!Pack(cbv, buff, offset+16, field.prefab))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the offsets Pack uses, with prefab read through this class's overload at +16. A
        /// failure at variant leaves prefab zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.entity.RenderSlot field)
        {
			field = default(game.ai.entity.RenderSlot);
			if (!cbv.UnPack(buff, offset, out field.index))
                return false;
			if (!cbv.UnPack(buff, offset+4, out field.display))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.bone))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.variant))
                return false;
			if (!UnPack(cbv, buff, offset+16, out field.prefab))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, frame, time and mode into the action.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_AIMode val)
        {
            val = default(game.ai.client.Action_AIMode);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "time"))
                translator.Get(L, top + 1, out val.time);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id, frame and time each take 8 bytes (+0, +8, +16) and mode follows at +24.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_AIMode field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+16, field.time))
                return false;
            if (!cbv.Pack(buff, offset+24, field.mode))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads back from +0, +8, +16 and +24. If time fails, mode is left at zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_AIMode field)
        {
			field = default(game.ai.client.Action_AIMode);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.time))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.mode))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads seven keys: id, time, type, mode, name, frame and value, each converted through
        /// the translator when present.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_Animation val)
        {
            val = default(game.ai.client.Action_Animation);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "time"))
                translator.Get(L, top + 1, out val.time);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "type"))
                translator.Get(L, top + 1, out val.type);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "name"))
                translator.Get(L, top + 1, out val.name);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "value"))
                translator.Get(L, top + 1, out val.value);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Layout: id +0, time +8, type +16, mode +20, name +24, frame +28 with 8 bytes to +36, and
		/// value +36. From base 4, value lands at 40.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_Animation field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.time))
                return false;
            if (!cbv.Pack(buff, offset+16, field.type))
                return false;
            if (!cbv.Pack(buff, offset+20, field.mode))
                return false;
            if (!cbv.Pack(buff, offset+24, field.name))
                return false;
            if (!cbv.Pack(buff, offset+28, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+36, field.value))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the seven members from the same offsets as Pack, in the same order, returning at
        /// the first failed read.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_Animation field)
        {
			field = default(game.ai.client.Action_Animation);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.time))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.type))
                return false;
			if (!cbv.UnPack(buff, offset+20, out field.mode))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.name))
                return false;
			if (!cbv.UnPack(buff, offset+28, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+36, out field.value))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and mode into the action.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_AutoMode val)
        {
            val = default(game.ai.client.Action_AutoMode);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id takes the 8 bytes at +0 and mode follows at +8.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_AutoMode field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.mode))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0 and mode from +8. mode stays zero if reading id fails.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_AutoMode field)
        {
			field = default(game.ai.client.Action_AutoMode);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.mode))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, bone and visible into the action.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_BoneVisible val)
        {
            val = default(game.ai.client.Action_BoneVisible);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "bone"))
                translator.Get(L, top + 1, out val.bone);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "visible"))
                translator.Get(L, top + 1, out val.visible);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id at +0 with 8 bytes, bone at +8, visible at +12.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_BoneVisible field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.bone))
                return false;
            if (!cbv.Pack(buff, offset+12, field.visible))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0, bone from +8 and visible from +12, stopping at the first failure.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_BoneVisible field)
        {
			field = default(game.ai.client.Action_BoneVisible);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.bone))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.visible))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and mode, leaving either at zero if the table lacks it.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_BuffControl val)
        {
            val = default(game.ai.client.Action_BuffControl);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id at +0 for 8 bytes, then mode at +8.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_BuffControl field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.mode))
                return false;

            return true;
        }
        
        /// <summary>
        /// Mirrors Pack's two offsets, +0 and +8.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_BuffControl field)
        {
			field = default(game.ai.client.Action_BuffControl);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.mode))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads six keys: id, frame, duetime, buffId, bone and prefab.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_BuffShow val)
        {
            val = default(game.ai.client.Action_BuffShow);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duetime"))
                translator.Get(L, top + 1, out val.duetime);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "buffId"))
                translator.Get(L, top + 1, out val.buffId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "bone"))
                translator.Get(L, top + 1, out val.bone);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id, frame, duetime and buffId sit 8 bytes apart (+0 to +24). bone is at +32 and prefab's
		/// 16 bytes start at +36, ending at +51.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_BuffShow field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+16, field.duetime))
                return false;
            if (!cbv.Pack(buff, offset+24, field.buffId))
                return false;
            if (!cbv.Pack(buff, offset+32, field.bone))
                return false;
            // prefab goes through this class's own overload, keeping the same 16-byte layout used
            // by the other prefab members.
            if (!Pack(cbv, buff, offset+36, field.prefab))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the six members from +0, +8, +16, +24, +32 and +36. A failed bone read leaves
        /// prefab zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_BuffShow field)
        {
			field = default(game.ai.client.Action_BuffShow);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.duetime))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.buffId))
                return false;
			if (!cbv.UnPack(buff, offset+32, out field.bone))
                return false;
			if (!UnPack(cbv, buff, offset+36, out field.prefab))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads eight keys: id, owner, index, position, rotate, velocity, prefab and bindscreen.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_BulletAdd val)
        {
            val = default(game.ai.client.Action_BulletAdd);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "owner"))
                translator.Get(L, top + 1, out val.owner);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "index"))
                translator.Get(L, top + 1, out val.index);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "position"))
                translator.Get(L, top + 1, out val.position);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "rotate"))
                translator.Get(L, top + 1, out val.rotate);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "velocity"))
                translator.Get(L, top + 1, out val.velocity);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "bindscreen"))
                translator.Get(L, top + 1, out val.bindscreen);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 and owner +8 take 8 bytes each, index is at +16, then position, rotate and
		/// velocity sit 12 bytes apart at +20, +32 and +44. prefab spans +56 to +71 and bindscreen
		/// is at +72.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_BulletAdd field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.owner))
                return false;
            if (!cbv.Pack(buff, offset+16, field.index))
                return false;
            // The three struct members from here on use this class's overloads. Each step of 12
            // bytes matches the float3 layout.
            if (!Pack(cbv, buff, offset+20, field.position))
                return false;
            if (!Pack(cbv, buff, offset+32, field.rotate))
                return false;
            if (!Pack(cbv, buff, offset+44, field.velocity))
                return false;
            // prefab at +56 takes 16 bytes, which is why bindscreen is placed at +72 rather than
            // +68.
            if (!Pack(cbv, buff, offset+56, field.prefab))
                return false;
            if (!cbv.Pack(buff, offset+72, field.bindscreen))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the eight members from the offsets Pack uses. With base 100, bindscreen is read
        /// from 172.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_BulletAdd field)
        {
			field = default(game.ai.client.Action_BulletAdd);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.owner))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.index))
                return false;
			if (!UnPack(cbv, buff, offset+20, out field.position))
                return false;
			if (!UnPack(cbv, buff, offset+32, out field.rotate))
                return false;
			if (!UnPack(cbv, buff, offset+44, out field.velocity))
                return false;
			if (!UnPack(cbv, buff, offset+56, out field.prefab))
                return false;
            if (!cbv.UnPack(buff, offset+72, out field.bindscreen))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, bone, target, orient, offset and rotate. The member named offset is a
        /// table key here, not the buffer position.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_BulletBind val)
        {
            val = default(game.ai.client.Action_BulletBind);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "bone"))
                translator.Get(L, top + 1, out val.bone);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "target"))
                translator.Get(L, top + 1, out val.target);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "orient"))
                translator.Get(L, top + 1, out val.orient);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "offset"))
                translator.Get(L, top + 1, out val.offset);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "rotate"))
                translator.Get(L, top + 1, out val.rotate);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0, bone +8, target +12, orient +20. Then the offset member starts at +24 and rotate
		/// at +36, both through this class's overloads.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_BulletBind field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.bone))
                return false;
            if (!cbv.Pack(buff, offset+12, field.target))
                return false;
            if (!cbv.Pack(buff, offset+20, field.orient))
                return false;
            // field.offset is the struct's member, while the bare offset is the buffer position,
            // so this writes that member at position + 24.
            if (!Pack(cbv, buff, offset+24, field.offset))
                return false;
            if (!Pack(cbv, buff, offset+36, field.rotate))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads from +0, +8, +12, +20, +24 and +36 in that order, matching Pack.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_BulletBind field)
        {
			field = default(game.ai.client.Action_BulletBind);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.bone))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.target))
                return false;
			if (!cbv.UnPack(buff, offset+20, out field.orient))
                return false;
			if (!UnPack(cbv, buff, offset+24, out field.offset))
                return false;
			if (!UnPack(cbv, buff, offset+36, out field.rotate))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, index, position, rotate and bindscreen.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_BulletTransform val)
        {
            val = default(game.ai.client.Action_BulletTransform);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "index"))
                translator.Get(L, top + 1, out val.index);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "position"))
                translator.Get(L, top + 1, out val.position);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "rotate"))
                translator.Get(L, top + 1, out val.rotate);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "bindscreen"))
                translator.Get(L, top + 1, out val.bindscreen);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0, index +8, position +12 to +23, rotate +24 to +35, bindscreen +36.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_BulletTransform field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.index))
                return false;
            if (!Pack(cbv, buff, offset+12, field.position))
                return false;
            if (!Pack(cbv, buff, offset+24, field.rotate))
                return false;
            if (!cbv.Pack(buff, offset+36, field.bindscreen))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the five members from the offsets Pack wrote. A failure on position leaves rotate
        /// and bindscreen zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_BulletTransform field)
        {
			field = default(game.ai.client.Action_BulletTransform);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.index))
                return false;
			if (!UnPack(cbv, buff, offset+12, out field.position))
                return false;
			if (!UnPack(cbv, buff, offset+24, out field.rotate))
                return false;
            if (!cbv.UnPack(buff, offset+36, out field.bindscreen))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and position into the action.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_DeadFall val)
        {
            val = default(game.ai.client.Action_DeadFall);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "position"))
                translator.Get(L, top + 1, out val.position);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id takes 8 bytes at +0; position begins at +8 through this class's overload.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_DeadFall field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!Pack(cbv, buff, offset+8, field.position))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0 and position from +8.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_DeadFall field)
        {
			field = default(game.ai.client.Action_DeadFall);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!UnPack(cbv, buff, offset+8, out field.position))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, uuid, frame, time and ret.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_FireDone val)
        {
            val = default(game.ai.client.Action_FireDone);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "uuid"))
                translator.Get(L, top + 1, out val.uuid);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "time"))
                translator.Get(L, top + 1, out val.time);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "ret"))
                translator.Get(L, top + 1, out val.ret);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// Five members 8 bytes apart: id +0, uuid +8, frame +16, time +24, ret +32.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_FireDone field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.uuid))
                return false;
            if (!cbv.Pack(buff, offset+16, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+24, field.time))
                return false;
            if (!cbv.Pack(buff, offset+32, field.ret))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads from +0 through +32 in 8-byte steps, returning false at the first failing read.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_FireDone field)
        {
			field = default(game.ai.client.Action_FireDone);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.uuid))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.time))
                return false;
			if (!cbv.UnPack(buff, offset+32, out field.ret))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and color into the action.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_HitColor val)
        {
            val = default(game.ai.client.Action_HitColor);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "color"))
                translator.Get(L, top + 1, out val.color);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id at +0 with 8 bytes, then color at +8. color uses the cbv.Pack form, so an instance
		/// method of CopyByValue matching its type would take precedence.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_HitColor field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.color))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0 and color from +8.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_HitColor field)
        {
			field = default(game.ai.client.Action_HitColor);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.color))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads frame, time, sideA, valueA, sideB and valueB from keys of the same names.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_HitInfo val)
        {
            val = default(game.ai.client.Action_HitInfo);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "time"))
                translator.Get(L, top + 1, out val.time);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "sideA"))
                translator.Get(L, top + 1, out val.sideA);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "valueA"))
                translator.Get(L, top + 1, out val.valueA);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "sideB"))
                translator.Get(L, top + 1, out val.sideB);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "valueB"))
                translator.Get(L, top + 1, out val.valueB);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// frame takes 4 bytes at +0 and time 8 bytes from +4. sideA follows at +12, valueA at +20,
		/// sideB at +24, valueB at +32.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_HitInfo field)
        {
            if (!cbv.Pack(buff, offset, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+4, field.time))
                return false;
            if (!cbv.Pack(buff, offset+12, field.sideA))
                return false;
            if (!cbv.Pack(buff, offset+20, field.valueA))
                return false;
            if (!cbv.Pack(buff, offset+24, field.sideB))
                return false;
            if (!cbv.Pack(buff, offset+32, field.valueB))
                return false;

            return true;
        }
        
        /// <summary>
        /// Uses Pack's offsets: +0, +4, +12, +20, +24 and +32. Reading time from +4 depends on
        /// frame being 4 bytes wide.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_HitInfo field)
        {
			field = default(game.ai.client.Action_HitInfo);
			if (!cbv.UnPack(buff, offset, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+4, out field.time))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.sideA))
                return false;
			if (!cbv.UnPack(buff, offset+20, out field.valueA))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.sideB))
                return false;
			if (!cbv.UnPack(buff, offset+32, out field.valueB))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, status and frame.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_IOLock val)
        {
            val = default(game.ai.client.Action_IOLock);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "status"))
                translator.Get(L, top + 1, out val.status);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 (8 bytes), status +8, frame +12.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_IOLock field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.status))
                return false;
            if (!cbv.Pack(buff, offset+12, field.frame))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads back from +0, +8 and +12 in the same order as Pack.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_IOLock field)
        {
			field = default(game.ai.client.Action_IOLock);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.status))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.frame))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and mode.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_PhysicMode val)
        {
            val = default(game.ai.client.Action_PhysicMode);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id at +0 for 8 bytes, mode at +8.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_PhysicMode field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.mode))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0 and mode from +8, leaving mode zero if id fails.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_PhysicMode field)
        {
			field = default(game.ai.client.Action_PhysicMode);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.mode))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, frame and position.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_RemoveEntity val)
        {
            val = default(game.ai.client.Action_RemoveEntity);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "position"))
                translator.Get(L, top + 1, out val.position);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 and frame +8 take 8 bytes each; position starts at +16 through this class's
		/// overload.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_RemoveEntity field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.frame))
                return false;
            if (!Pack(cbv, buff, offset+16, field.position))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id, frame and position from +0, +8 and +16.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_RemoveEntity field)
        {
			field = default(game.ai.client.Action_RemoveEntity);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.frame))
                return false;
			if (!UnPack(cbv, buff, offset+16, out field.position))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads seven keys: id, time, body, type, property, frame and value.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_ShaderSlot val)
        {
            val = default(game.ai.client.Action_ShaderSlot);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "time"))
                translator.Get(L, top + 1, out val.time);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "body"))
                translator.Get(L, top + 1, out val.body);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "type"))
                translator.Get(L, top + 1, out val.type);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "property"))
                translator.Get(L, top + 1, out val.property);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "value"))
                translator.Get(L, top + 1, out val.value);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 and time +8 take 8 bytes each. body, type and property follow at +16, +20 and +24,
		/// frame spans +28 to +35, and value sits at +36.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_ShaderSlot field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.time))
                return false;
            if (!cbv.Pack(buff, offset+16, field.body))
                return false;
            if (!cbv.Pack(buff, offset+20, field.type))
                return false;
            if (!cbv.Pack(buff, offset+24, field.property))
                return false;
            if (!cbv.Pack(buff, offset+28, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+36, field.value))
                return false;

            return true;
        }
        
        /// <summary>
        /// Matches Pack's seven offsets one for one. A failure at property leaves frame and value
        /// zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_ShaderSlot field)
        {
			field = default(game.ai.client.Action_ShaderSlot);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.time))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.body))
                return false;
			if (!cbv.UnPack(buff, offset+20, out field.type))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.property))
                return false;
			if (!cbv.UnPack(buff, offset+28, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+36, out field.value))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, skillId, slot, prefab and range.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_SkillLocate val)
        {
            val = default(game.ai.client.Action_SkillLocate);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "skillId"))
                translator.Get(L, top + 1, out val.skillId);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "slot"))
                translator.Get(L, top + 1, out val.slot);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "range"))
                translator.Get(L, top + 1, out val.range);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 and skillId +8 take 8 bytes each, slot is at +16, prefab spans +20 to +35, and
		/// range starts at +36 through this class's overload.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_SkillLocate field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.skillId))
                return false;
            if (!cbv.Pack(buff, offset+16, field.slot))
                return false;
            if (!Pack(cbv, buff, offset+20, field.prefab))
                return false;
            if (!Pack(cbv, buff, offset+36, field.range))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the five members from the offsets Pack writes, with prefab and range going through
        /// this class's buffer readers.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_SkillLocate field)
        {
			field = default(game.ai.client.Action_SkillLocate);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.skillId))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.slot))
                return false;
			if (!UnPack(cbv, buff, offset+20, out field.prefab))
                return false;
			if (!UnPack(cbv, buff, offset+36, out field.range))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, color, word, font, prefab and duetime.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_SpeakBubble val)
        {
            val = default(game.ai.client.Action_SpeakBubble);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "color"))
                translator.Get(L, top + 1, out val.color);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "word"))
                translator.Get(L, top + 1, out val.word);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "font"))
                translator.Get(L, top + 1, out val.font);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "prefab"))
                translator.Get(L, top + 1, out val.prefab);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "duetime"))
                translator.Get(L, top + 1, out val.duetime);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 (8 bytes), color +8, word +12, font +16, then prefab from +20 to +35 and duetime
		/// at +36.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_SpeakBubble field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.color))
                return false;
            if (!cbv.Pack(buff, offset+12, field.word))
                return false;
            if (!cbv.Pack(buff, offset+16, field.font))
                return false;
            if (!Pack(cbv, buff, offset+20, field.prefab))
                return false;
            if (!cbv.Pack(buff, offset+36, field.duetime))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads from +0, +8, +12, +16, +20 and +36, the same positions Pack writes.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_SpeakBubble field)
        {
			field = default(game.ai.client.Action_SpeakBubble);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.color))
                return false;
			if (!cbv.UnPack(buff, offset+12, out field.word))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.font))
                return false;
			if (!UnPack(cbv, buff, offset+20, out field.prefab))
                return false;
            if (!cbv.UnPack(buff, offset+36, out field.duetime))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and multi.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_SpeedMulti val)
        {
            val = default(game.ai.client.Action_SpeedMulti);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "multi"))
                translator.Get(L, top + 1, out val.multi);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id at +0 with 8 bytes, multi at +8.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_SpeedMulti field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.multi))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0 and multi from +8.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_SpeedMulti field)
        {
			field = default(game.ai.client.Action_SpeedMulti);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.multi))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id and layer.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_TerrainLayer val)
        {
            val = default(game.ai.client.Action_TerrainLayer);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "layer"))
                translator.Get(L, top + 1, out val.layer);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id at +0 for 8 bytes, then layer at +8.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_TerrainLayer field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.layer))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads id from +0 and layer from +8, stopping at the first failure.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_TerrainLayer field)
        {
			field = default(game.ai.client.Action_TerrainLayer);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.layer))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads six keys: id, frame, time, type, c0 and c1.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_TimeScale val)
        {
            val = default(game.ai.client.Action_TimeScale);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "time"))
                translator.Get(L, top + 1, out val.time);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "type"))
                translator.Get(L, top + 1, out val.type);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "c0"))
                translator.Get(L, top + 1, out val.c0);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "c1"))
                translator.Get(L, top + 1, out val.c1);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id, frame and time take 8 bytes each at +0, +8 and +16. type is at +24, c0 at +28 and c1
		/// at +32.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_TimeScale field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.frame))
                return false;
            if (!cbv.Pack(buff, offset+16, field.time))
                return false;
            if (!cbv.Pack(buff, offset+24, field.type))
                return false;
            if (!cbv.Pack(buff, offset+28, field.c0))
                return false;
            if (!cbv.Pack(buff, offset+32, field.c1))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads the six members from the offsets Pack uses. With base 12, c1 is read from 44.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_TimeScale field)
        {
			field = default(game.ai.client.Action_TimeScale);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.frame))
                return false;
			if (!cbv.UnPack(buff, offset+16, out field.time))
                return false;
			if (!cbv.UnPack(buff, offset+24, out field.type))
                return false;
			if (!cbv.UnPack(buff, offset+28, out field.c0))
                return false;
			if (!cbv.UnPack(buff, offset+32, out field.c1))
                return false;
            return true;
        }
        
        /// <summary>
        /// Reads the keys id, frame, position, rotate and mode.
        /// </summary>
        public static void UnPack(this CopyByValue cbv, ObjectTranslator translator, RealStatePtr L, int idx, out game.ai.client.Action_Transform val)
        {
            val = default(game.ai.client.Action_Transform);
            int top = LuaDLL.Lua.lua_gettop(L);
            if(Utils.LoadField(L, idx, "id"))
                translator.Get(L, top + 1, out val.id);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "frame"))
                translator.Get(L, top + 1, out val.frame);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "position"))
                translator.Get(L, top + 1, out val.position);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "rotate"))
                translator.Get(L, top + 1, out val.rotate);
            LuaDLL.Lua.lua_pop(L, 1);
            if(Utils.LoadField(L, idx, "mode"))
                translator.Get(L, top + 1, out val.mode);
            LuaDLL.Lua.lua_pop(L, 1);
        }

		/// <summary>
		/// id +0 and frame +8 take 8 bytes each. position spans +16 to +27 and rotate +28 to +39,
		/// both through this class's overloads, and mode sits at +40.
		/// </summary>
		public static bool Pack(this CopyByValue cbv, IntPtr buff, int offset, game.ai.client.Action_Transform field)
        {
            if (!cbv.Pack(buff, offset, field.id))
                return false;
            if (!cbv.Pack(buff, offset+8, field.frame))
                return false;
            if (!Pack(cbv, buff, offset+16, field.position))
                return false;
            if (!Pack(cbv, buff, offset+28, field.rotate))
                return false;
            if (!cbv.Pack(buff, offset+40, field.mode))
                return false;

            return true;
        }
        
        /// <summary>
        /// Reads back from +0, +8, +16, +28 and +40. If position fails, rotate and mode stay zero.
        /// </summary>
        public static bool UnPack(this CopyByValue cbv, IntPtr buff, int offset, out game.ai.client.Action_Transform field)
        {
			field = default(game.ai.client.Action_Transform);
			if (!cbv.UnPack(buff, offset, out field.id))
                return false;
			if (!cbv.UnPack(buff, offset+8, out field.frame))
                return false;
			if (!UnPack(cbv, buff, offset+16, out field.position))
                return false;
			if (!UnPack(cbv, buff, offset+28, out field.rotate))
                return false;
            if (!cbv.UnPack(buff, offset+40, out field.mode))
                return false;
            return true;
        }

	}
}
