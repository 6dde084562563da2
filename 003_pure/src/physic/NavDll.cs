/*
 * These are P/Invoke bindings into the native "nav" library, all using the cdecl calling
 * convention. There are two parallel families of scene calls: the nav_ functions and the tile_
 * functions. A scene is created by an init call that returns an IntPtr handle. That handle is
 * passed as the first argument to every query and update on the scene, and the matching remove
 * call receives it at the end. Positions cross the boundary as cpp_vector3. Most parameters passed
 * by ref let the native side write a result back into the caller's value. Logging from native code
 * is routed into GlobalLogger once Start has registered print_string or a custom callback.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using pure.lua;
using pure.utils.debug;
using UnityEngine;

namespace pure.physic
{
    public static class NavDll
    {
        /// <summary>
        /// The delegate is marshalled to a native function pointer. The managed delegate must stay
        /// referenced for as long as native code may call it, which is why s_logger holds it.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        static extern int nav_set_logger(CppLogCallback d, int logLevel);

        /// <summary>
        /// The string is marshalled with the default DllImport character set. AnimHash always
        /// passes -1 for size.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        static extern int nav_anim_hash(string str, int size);

        /// <summary>
        /// The data pointer is only guaranteed valid during the call, so the caller must keep the
        /// bytes pinned until it returns. rect is passed by ref.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr nav_init_scene(byte* data, int length, ref Rect rect);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nav_set_name(IntPtr ptr, string name);

        /// <summary>
        /// The caller supplies an output buffer and passes its capacity in size, by ref, so the
        /// native side can report a length back. ex_list points to ex_size ints; they travel with
        /// the request as a separate list.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int nav_find_path_buffer(IntPtr            ptr,
                                                             cpp_pathfind_context ctx,
                                                             byte*                buffer,
                                                             ref int              size,
                                                             int*                 ex_list,
                                                             int                  ex_size);

        /// <summary>
        /// prevPath and prevDir are passed by ref, so the native side may overwrite the caller's
        /// values.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int nav_find_jump_path_buffer(IntPtr    ptr,
                                                                  cpp_vector3 position,
                                                                  ref int      prevPath,
                                                                  ref int      prevDir,
                                                                  byte*        buffer,
                                                                  ref int      size);

        /// <summary>
        /// dir is a short here, while NavCppJumPath stores dir as an int, so callers must narrow it
        /// when passing it in.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int nav_get_jump_path_buffer(IntPtr ptr,
                                                                 int    path_id,
                                                                 short  dir,
                                                                 byte*  buffer,
                                                                 ref int size);

        /// <summary>
        /// In the query functions from here on, the position argument taken by ref can be rewritten
        /// by the native side. Directions and radii are passed by value.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_raycast(IntPtr ptr, ref cpp_vector3 o, cpp_vector3 d);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_get_height(IntPtr ptr, ref cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_get_normal(IntPtr ptr, ref cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_pushcast(IntPtr    ptr,
                                              ref cpp_vector3 pos,
                                              cpp_vector3 dir,
                                              float       radius,
                                              float       length);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_blockray(IntPtr    ptr,
                                              ref cpp_vector3 src,
                                              cpp_vector3 dst,
                                              float       radius);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_screen_passable(IntPtr    ptr,
                                                     ref cpp_vector3 pos,
                                                     cpp_vector3 dir,
                                                     float       length);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_get_triangle_under_pos(IntPtr    ptr,
                                                            ref cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_get_passable(IntPtr    ptr,
                                                  cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_get_nearest_passable_position(IntPtr    ptr,
                                                                   float radius,
                                                                   ref cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_set_jump_path_policy(IntPtr ptr,
                                                          int    path,
                                                          int    policy);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_set_terrain_mode(IntPtr ptr,
                                                      int    triangle,
                                                      short  mode);

        /// <summary>
        /// The ref int is the address of the first element of a caller's int array, with size
        /// giving the element count. Callers pass ref array[0], and the array must hold at least
        /// size elements.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_set_terrain_mode_list(IntPtr ptr,
                                                           ref int  triangle,
                                                           int    size,
                                                           short  mode);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_remove_scene(IntPtr ptr);

        /// <summary>
        /// a and b point to ca agents and cb bullets. The memory must stay fixed for the duration
        /// of the call.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int nav_update_agent(IntPtr    ptr,
                                                         cpp_rvo      rvo,
                                                         cpp_agent*   a,
                                                         int          ca,
                                                         cpp_bullet*  b,
                                                         int          cb);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_get_location_info(IntPtr              ptr,
                                                       ref cpp_location_info info);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_find_camera_position(IntPtr    ptr,
                                                          ref cpp_vector3 pos,
                                                          cpp_vector3 lookat);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nav_set_pmode(IntPtr ptr, int pmode);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int nav_height_map(IntPtr ptr);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr nav_create_scene();

        /// <summary>
        /// Pointer form of the plant force update. The counts say how many PlantInstance and
        /// Vector4 elements lie behind each pointer.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int plant_updateforce_gpuinstancing(PlantInstance* plant,
            int                        num_plant,
            Vector4*                   colliders,
            int                        num_colliders,
            Vector4*                   forces,
            float                      force_mul,
            float                      lerp);

        /// <summary>
        /// Same inputs as the pointer form, but each array is passed by ref to its first element,
        /// so no unsafe context is needed.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int plant_updateforce(ref PlantInstance plant,
            int                        num_plant,
            ref Vector4                colliders,
            int                        num_colliders,
            ref Vector4                forces,
            float                      force_mul,
            float                      lerp);

        /// <summary>
        /// Every DllImport in this class spells the library as the literal "nav". Changing this
        /// constant alone does not retarget them.
        /// </summary>
        public const string DLL = "nav";

        /// <summary>
        /// Set by the first Start call, so only that call registers a logger.
        /// </summary>
        static bool s_started;

        /// <summary>
        /// Keeps the delegate handed to the native logger alive while native code holds it.
        /// </summary>
        static CppLogCallback s_logger;

        /// <summary>
        /// Required so AOT platforms can build a native entry point for this static callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(CppLogCallback))]
        static void print_string(string s, int type)
        {
            // Native levels map as 0 to Log, 1 to Warn and 2 to Error. Any other value is dropped
            // silently.
            switch (type)
            {
                case 0:
                    GlobalLogger.Log(s);
                    break;
                case 1:
                    GlobalLogger.Warn(s);
                    break;
                case 2:
                    GlobalLogger.Error(s);
                    break;
                default:
                    break;
            }
        }

        public static int AnimHash(string str)
        {
            return nav_anim_hash(str, -1);
        }

        /// <summary>
        /// The parameterless and single-argument overloads default to print_string and log level 0.
        /// </summary>
        public static void Start()
        {
            Start(print_string, 0);
        }

        public static void Start(int logLevel)
        {
            Start(print_string, logLevel);
        }

        public static void Start(CppLogCallback logger)
        {
            Start(logger, 0);
        }

        /// <summary>
        /// Only the first call registers. Later Start calls are ignored even when they carry a
        /// different logger or level.
        /// </summary>
        static void Start(CppLogCallback logger, int logLevel)
        {
            if (!s_started)
            {
                s_started = true;
                nav_set_logger(s_logger = logger, logLevel);
            }
        }

        /// <summary>
        /// This always registers print_string again, which replaces any custom logger given to
        /// Start. It does not set s_started, so a later Start can still register its own callback.
        /// </summary>
        public static void SetLogLevel(int logLevel)
        {
            nav_set_logger(s_logger = print_string, logLevel);
        }


        // ============================================================================================
        // TERRAIN
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr tile_init_scene(byte* data, int length, ref Rect rect);

        /// <summary>
        /// The tile_ family from here on mirrors the nav_ signatures: the same buffer, ref and
        /// pointer conventions apply.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int tile_find_path_buffer(IntPtr            ptr,
                                                              cpp_pathfind_context ctx,
                                                              byte*                buffer,
                                                              ref int              size,
                                                              int*                 ex_list,
                                                              int                  ex_size);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_raycast(IntPtr ptr, ref cpp_vector3 o, cpp_vector3 d);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_pushcast(IntPtr    ptr,
                                               ref cpp_vector3 pos,
                                               cpp_vector3 dir,
                                               float       radius,
                                               float       length);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_blockray(IntPtr    ptr,
                                               ref cpp_vector3 src,
                                               cpp_vector3 dst,
                                               float       radius);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_screen_passable(IntPtr    ptr,
                                                      ref cpp_vector3 pos,
                                                      cpp_vector3 dir,
                                                      float       length);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_get_tile_under_pos(IntPtr    ptr,
                                                         ref cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_get_passable(IntPtr    ptr,
                                                   cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int
            tile_get_nearest_passable_position(IntPtr    ptr, float radius, ref cpp_vector3 pos);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_set_terrain_mode(IntPtr ptr,
                                                       int    triangle,
                                                       short  mode);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_set_terrain_mode_list(IntPtr ptr,
                                                            ref int  triangle,
                                                            int    size,
                                                            short  mode);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_remove_scene(IntPtr ptr);


        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int tile_update_agent(IntPtr    ptr,
                                                          cpp_rvo      rvo,
                                                          cpp_agent*   a,
                                                          int          ca,
                                                          cpp_bullet*  b,
                                                          int          cb);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static         extern int tile_get_location_info(IntPtr ptr, ref cpp_location_info info);

        /// <summary>
        /// Takes a cpp_rect, which Rect converts to implicitly, plus a float r.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_range_rolecount(IntPtr ptr, cpp_rect rect, float r);

        /// <summary>
        /// list must hold at least size longs. size is passed by ref, so the native side may write
        /// back a different value.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int tile_range_rolelist(IntPtr    ptr,
                                                            cpp_rect  rect,
                                                            long*     list,
                                                            ref int   size);

        /// <summary>
        /// The per-tile count and list calls follow the same pattern, with a tile id in place of a
        /// rect.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_rolecount(IntPtr ptr, int tileId);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int tile_rolelist(IntPtr ptr, int tileId, long* list, ref int size);

        /// <summary>
        /// info is passed by ref for the native side to fill.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_map_info(IntPtr ptr, ref tile_info info);

        /// <summary>
        /// The entity is a long placed at a row and column. Removal uses the same three values.
        /// </summary>
        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_insert_entity(IntPtr ptr, int row, int col, long entity);

        [DllImport("nav", CallingConvention = CallingConvention.Cdecl)]
        public static extern int tile_remove_entity(IntPtr ptr, int row, int col, long entity);
    }
}
