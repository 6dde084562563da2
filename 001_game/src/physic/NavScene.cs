/*
 * Wraps a native navigation scene handle, built from a serialized mesh buffer, and routes path
 * finding, ray and surface queries, jump paths, terrain edits and agent updates through NavDll.
 * For dynamic scenes, world-space inputs are moved into the transform's local space with cached
 * matrices that Update refreshes, and many results are converted back to world space. Query
 * methods check the handle, then hold a Locker around the native call. Disposal zeroes the handle
 * first and waits until in-flight calls have released their count before removing the native
 * scene. Native results of variable size arrive as byte buffers and are parsed into path objects
 * here.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.firefx;
using game.mono.mono;
using pure.physic;
using pure.refactor.serialize;
using pure.utils.debug;
using UnityEngine;

namespace game.physic
{
    /// <summary>
    /// Owns one native scene handle; Dispose and the finalizer both go through do_dispose, which
    /// removes the native scene at most once.
    /// </summary>
    public sealed class NavScene : IPhysicScene, IDisposable
    {
        /// <summary>
        /// Native scene handle; zero means init failed or the scene was disposed, and queries then
        /// return their fallback values.
        /// </summary>
        private IntPtr _ptr;
        /// <summary>
        /// Starting size in bytes of the path result buffer, which find_path doubles on demand, and
        /// the fixed stack buffer size for jump path results.
        /// </summary>
        private const int BUFFER_SIZE = 4096;

        /// <summary>
        /// These stay identity for static scenes; for dynamic ones they hold the transform's pose
        /// from the constructor or the last Update.
        /// </summary>
        private Matrix4x4 _world_to_local = Matrix4x4.identity;
        private Matrix4x4 _local_to_world = Matrix4x4.identity;

        /// <summary>
        /// Bounds filled by nav_init_scene through its ref parameter.
        /// </summary>
        public Rect rect { get; private set; }
        public Transform transform { get; }
        public NavType navType { get; }
        public short layer { get; }

        public Matrix4x4 worldToLocal => this._world_to_local;
        public Matrix4x4 localToWorld => this._local_to_world;

 
        /// <summary>
        /// True only for NavType.Dynamic; decides whether coordinates pass through the cached
        /// matrices.
        /// </summary>
        public bool dynamic { get; }

        /// <summary>
        /// Both flags read the same handle, so a failed init and a disposed scene report the same
        /// state.
        /// </summary>
        public bool error => this._ptr == IntPtr.Zero;
        public bool disposed => this._ptr == IntPtr.Zero;
        /// <summary>
        /// Result of nav_height_map cached at construction and returned by HeightMap without a
        /// native call.
        /// </summary>
        private bool _hmap;
        /// <summary>
        /// Count of calls currently inside a Locker; do_dispose waits for it to reach zero.
        /// </summary>
        private int _cntlock;
        /// <summary>
        /// Time given to the last UpdateAgents call that stepped the simulation, used to compute
        /// the next delta.
        /// </summary>
        private double _updatetime;

        /// <summary>
        /// The pose is captured before init so the first queries on a dynamic scene already use it;
        /// init throws out of this constructor if the native handle comes back zero.
        /// </summary>
        public NavScene(Navigator_Dll nav)
        {
            this.transform = nav.transform;
            this.layer = nav.layer;
            this.navType = nav.type;
            this.dynamic = this.navType == NavType.Dynamic;
            if (this.dynamic)
            {
                this._world_to_local = this.transform.worldToLocalMatrix;
                this._local_to_world = this.transform.localToWorldMatrix;
            }

            init(nav.storeData);

            // Placement mode and the Unity scene name are pushed to the native side only when a
            // PlaceRoot_Dll parent exists and init produced a handle.
            var root = nav.GetComponentInParent<PlaceRoot_Dll>();
            if (root && this._ptr != IntPtr.Zero)
            {
                var mode = root.pmode;
                NavDll.nav_set_pmode(this._ptr, (int) mode);

                var context = nav.gameObject.scene;
                var name = context.name;

                NavDll.nav_set_name(this._ptr, name);
            }

            // Height map support is asked once here and cached for HeightMap.
            this._hmap = NavDll.nav_height_map(this._ptr) != 0;
        }


        /// <summary>
        /// A missing buffer or one under 100 bytes is logged and the constructor returns with the
        /// handle still zero, so error is true and every guarded query returns its fallback.
        /// Otherwise it mirrors the other constructor, but it also calls NavDll.Start before init.
        /// </summary>
        public NavScene(NaviMesh_Dll nav)
        {
            var buf = nav.storeData;
            if (buf == null || buf.Length < 100)
            {
                GlobalLogger.Error("buffer is nothing ");
                return;
            }


            this.transform = nav.transform;
            this.layer = nav.layer;
            this.navType = nav.type;
            this.dynamic = this.navType == NavType.Dynamic;
            if (this.dynamic)
            {
                this._world_to_local = this.transform.worldToLocalMatrix;
                this._local_to_world = this.transform.localToWorldMatrix;
            }

            NavDll.Start();

            init(buf);

            var root = nav.GetComponentInParent<PlaceRoot_Dll>();
            if (root && this._ptr != IntPtr.Zero)
            {
                var mode = root.pmode;
                NavDll.nav_set_pmode(this._ptr, (int) mode);

                var context = nav.gameObject.scene;
                var name = context.name;

                NavDll.nav_set_name(this._ptr, name);
            }

            this._hmap = NavDll.nav_height_map(this._ptr) != 0;
        }


        /// <summary>
        /// Pins the buffer only while nav_init_scene runs; that call returns the handle and fills
        /// the bounds, and a zero handle throws before rect is assigned.
        /// </summary>
        private unsafe void init(byte[] buf)
        {
            Rect _r = default;

            fixed (byte* ptr = buf)
            {
                this._ptr = NavDll.nav_init_scene(ptr, buf.Length, ref _r);
                if (this._ptr == IntPtr.Zero)
                {
                    throw new Exception("Nav init error");
                }
            }

            this.rect = _r;
        }

        unsafe PathFoundResult IPhysicScene.FindPath(PathFindContext ctx,
            out NavCppPath[] path)
        {
            
            // The 4-byte stack buffer only backs the exclusion writer; nothing is written into it
            // here.
            byte* buffer = stackalloc byte[4];
            return FindPath(ctx, new UnsafeByteWriter(buffer, 4), out path);
        }

        /// <summary>
        /// excludes holds 4-byte entries. For dynamic scenes the source and destination are moved
        /// into local space before the native search, and the returned path points are not
        /// converted back here.
        /// </summary>
        public PathFoundResult FindPath(PathFindContext ctx,
            UnsafeByteWriter excludes,
            out NavCppPath[] path)
        {
            if (this._ptr == IntPtr.Zero)
            {
                path = null;
                return PathFoundResult.Failure;
            }

            path = null;
            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    ctx.source = this._world_to_local.MultiplyPoint(ctx.source);
                    ctx.destiny = this._world_to_local.MultiplyPoint(ctx.destiny);
                }

                return find_path(this._ptr, ctx, excludes, out path);
            }
        }

        /// <summary>
        /// Grows the output buffer until the native result fits. It starts at 4096 bytes and
        /// doubles on ERR_INSUFFICENT_BUFFER, so the tenth and last attempt uses 4096 × 2^9 =
        /// 2,097,152 bytes; after that it returns Failure. Any other error fails at once.
        /// </summary>
        private static unsafe PathFoundResult find_path(IntPtr ptr,
            PathFindContext ctx,
            UnsafeByteWriter excludes,
            out NavCppPath[] path)
        {
            path = null;
            int size = BUFFER_SIZE;
            for (var i = 0; i < 10; i++)
            {
                var len = size;
                var buffer = new byte[len];
                fixed (byte* buf = buffer)
                {
                    var exp_buf = (int*) excludes.buffer;
                    var exp_len = excludes.Length;

                    // The writer length is in bytes and must divide by 4; for example, 12 bytes
                    // become 3 entries after the shift below.
                    if (exp_len % 4 != 0)
                    {
                        throw new ArgumentOutOfRangeException(nameof(excludes),
                            $"esize {exp_len} must be time 4");
                    }

                    exp_len >>= 2;
                    // len goes in as the buffer capacity and comes back as the number of bytes
                    // written, which bounds the reader.
                    var result = (NavError) NavDll.nav_find_path_buffer(ptr, (cpp_pathfind_context) ctx, buf, ref len, exp_buf, exp_len);

                    if (result == NavError.ERR_INSUFFICENT_BUFFER)
                    {
                        // A fresh managed buffer of twice the size is allocated on the next
                        // iteration; the old one is dropped.
                        size <<= 1;
                        continue;
                    }

                    if (result == NavError.OK)
                    {
                        // Layout: an int path count, then for each path a nested struct holding
                        // jumpId, type, srcLayer, dstLayer, an int point count and that many
                        // PathPoint records.
                        UnSafeByteReaderStruct reader = new UnSafeByteReaderStruct(buf, 0, len);

                        var count = reader.ReadInt();
                        path = new NavCppPath[count];

                        for (int j = 0; j < count; j++)
                        {
                            var pathReader = reader.ReadStruct();
                            var p = new NavCppPath()
                            {
                                jumpId = pathReader.ReadInt(),
                                type = pathReader.ReadInt(),
                                srcLayer = pathReader.ReadShort(),
                                dstLayer = pathReader.ReadShort()
                            };

                            var pointCount = pathReader.ReadInt();
                            p.paths = new PathPoint[pointCount];
                            for (int k = 0; k < pointCount; k++)
                            {
                                PathPoint point = default;
                                point.Read(ref pathReader);
                                p.paths[k] = point;
                            }

                            path[j] = p;
                        }

                        return PathFoundResult.Success;
                    }

                    return PathFoundResult.Failure;
                }
            }

            return PathFoundResult.Failure;
        }

        bool IPhysicScene.HeightMap()
        {
            return this._hmap;
        }

        /// <summary>
        /// Refreshes the cached matrices from the transform; queries on a dynamic scene use the
        /// pose from the last call, so this must run after the transform moves.
        /// </summary>
        void IPhysicScene.Update()
        {
            if (this.dynamic)
            {
                this._local_to_world = this.transform.localToWorldMatrix;
                this._world_to_local = this.transform.worldToLocalMatrix;
            }
        }

        /// <summary>
        /// The origin is converted as a point and the direction as a vector. Only a hit point is
        /// converted back; the triangle index is returned as native reports it.
        /// </summary>
        bool IPhysicScene.Raycast(Ray ray, out Vector3 hit, out int triangle)
        {
            if (this._ptr == IntPtr.Zero)
            {
                triangle = -1;
                hit = default;
                return false;
            }

            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    var pos = this._world_to_local.MultiplyPoint(ray.origin);
                    var dir = this._world_to_local.MultiplyVector(ray.direction);

                    ray = new Ray(pos, dir);
                }


                var res = raycast(this._ptr, ray, out hit, out triangle);
                if (res)
                {
                    if (this.dynamic)
                    {
                        hit = this._local_to_world.MultiplyPoint(hit);
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Passes info through a native struct with no space conversion. On failure the caller's
        /// info is kept, except that passable is cleared.
        /// </summary>
        bool IPhysicScene.GetLocationInfo(ref NavLocationInfo info)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                var cpp = (cpp_location_info) info;
                if (NavDll.nav_get_location_info(this._ptr, ref cpp) == 1)
                {
                    info = (NavLocationInfo) cpp;
                    return true;
                }

                info.passable = false;
                return false;
            }
        }

        /// <summary>
        /// With no handle it reports a block at src with zero layer offset instead of failing.
        /// Otherwise pos comes from the native call and, for dynamic scenes, is converted back
        /// whether or not the ray was blocked.
        /// </summary>
        bool IPhysicScene.Rayblock(Vector3 src, Vector3 dst, float radius,
            out Vector3 pos, out int lyoff)
        {
            if (this._ptr == IntPtr.Zero)
            {
                pos = src;
                lyoff = 0;
                return true;
            }

            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    src = this._world_to_local.MultiplyPoint(src);
                    dst = this._world_to_local.MultiplyPoint(dst);
                }

                var result = try_blockray(this._ptr, src, dst, radius, out pos, out lyoff);
                if (this.dynamic)
                {
                    pos = this._local_to_world.MultiplyPoint(pos);
                }

                return result;
            }
        }

        /// <summary>
        /// Only the direction is converted to local space; local_pos is passed unchanged, and dst
        /// is returned as the native call leaves it, with no conversion back.
        /// </summary>
        bool IPhysicScene.TryPush(Vector3 local_pos, Vector3 world_dir, float radius, float length,
            out Vector3 dst)
        {
            dst = Vector3.zero;
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    world_dir = this._world_to_local.MultiplyVector(world_dir);
                }

                return try_pushcast(this._ptr, local_pos, world_dir, radius, length, out dst);
            }
        }

        /// <summary>
        /// Works like Rayblock, except that dst is converted back only on success and a
        /// non-positive length fails inside try_screen_passable.
        /// </summary>
        bool IPhysicScene.TryScreenPassable(Vector3 src, Vector3 dir, float length,
            out Vector3 dst)
        {
            dst = Vector3.zero;
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    src = this._world_to_local.MultiplyPoint(src);
                    dir = this._world_to_local.MultiplyVector(dir);
                }

                var res = try_screen_passable(this._ptr, src, dir, length,
                    out dst);
                if (res && this.dynamic)
                {
                    dst = this._local_to_world.MultiplyPoint(dst);
                }

                return res;
            }
        }

        /// <summary>
        /// Returns the native surface point under pos, and pos itself when there is no handle.
        /// </summary>
        Vector3 IPhysicScene.GetSurface(Vector3 pos)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return pos;
            }

            using (var locker = new Locker(this))
            {
                var ret = pos;
                if (this.dynamic)
                {
                    ret = this._world_to_local.MultiplyPoint(ret);
                }

                // On failure, the original world position is returned.
                if (!try_get_surface(this._ptr, ref ret))
                {
                    return pos;
                }

                if (this.dynamic)
                {
                    ret = this._local_to_world.MultiplyPoint(ret);
                }

                return ret;
            }
        }

        /// <summary>
        /// The normal is converted back with MultiplyVector because it is a direction, not a point;
        /// with no handle, Vector3.up is returned as well.
        /// </summary>
        public Vector3 GetNormal(Vector3 position)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return Vector3.up;
            }

            using (var locker = new Locker(this))
            {
                var ret = position;
                if (this.dynamic)
                {
                    ret = this._world_to_local.MultiplyPoint(ret);
                }

                // On a native miss, the default up direction is returned.
                if (!try_get_normal(this._ptr, ref ret))
                {
                    return Vector3.up;
                }

                if (this.dynamic)
                {
                    ret = this._local_to_world.MultiplyVector(ret);
                }

                return ret;
            }
        }

        /// <summary>
        /// The native call writes the triangle into the vector's t field; a return of -1 means
        /// there is no triangle under pos.
        /// </summary>
        bool IPhysicScene.GetTriangle(Vector3 pos, out int triangle)
        {
            if (this._ptr == IntPtr.Zero)
            {
                triangle = -1;
                return false;
            }

            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    pos = this._world_to_local.MultiplyPoint(pos);
                }

                cpp_vector3 cpp = pos;
                if (NavDll.nav_get_triangle_under_pos(this._ptr, ref cpp) != -1)
                {
                    triangle = cpp.t;
                    return true;
                }

                triangle = -1;
                return false;
            }
        }

        /// <summary>
        /// Path id and direction are passed as given, with no space conversion; the result is true
        /// only when the native call returns 1.
        /// </summary>
        public bool SetJumpPathPolicy(int path, NavDirection dir)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                return NavDll.nav_set_jump_path_policy(this._ptr, path, (int) dir) == 1;
            }
        }

        /// <summary>
        /// Triangle ids are native indices, so no space conversion applies.
        /// </summary>
        public bool SetTerrainMode(int triangle, TerrainMode mode)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                return NavDll.nav_set_terrain_mode(this._ptr, triangle, (short) mode) == 1;
            }
        }

        /// <summary>
        /// Passes a reference to the first element so the native side reads size contiguous ints.
        /// triangles must therefore be non-empty, and size must not exceed its length.
        /// </summary>
        public bool SetTerrainMode(int[] triangles, int size, TerrainMode mode)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                return NavDll.nav_set_terrain_mode_list(this._ptr, ref triangles[0], size, (short) mode) == 1;
            }
        }


        /// <summary>
        /// True only when the native call returns 1 for the converted position.
        /// </summary>
        bool IPhysicScene.GetPassable(Vector3 pos)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))

            {
                if (this.dynamic)
                {
                    pos = this._world_to_local.MultiplyPoint(pos);
                }

                cpp_vector3 cpp = pos;
                return NavDll.nav_get_passable(this._ptr, cpp) == 1;
            }
        }

        /// <summary>
        /// Reads a jump path as int type, int dir, short srcLayer, short dstLayer, an int point
        /// count and then the points. A non-positive len yields null. pathId is not in the buffer;
        /// callers set it.
        /// </summary>
        private static unsafe NavCppJumPath parse_jump(byte* buffer, int len)
        {
            if (len <= 0)
            {
                return null;
            }

            var rd = new UnSafeByteReaderStruct(buffer, 0, len);
            var path = new NavCppJumPath()
            {
                type = rd.ReadInt(),
                dir = rd.ReadInt(),
                srcLayer = rd.ReadShort(),
                dstLayer = rd.ReadShort(),
                paths = new PathPoint[rd.ReadInt()]
            };
            for (int i = 0; i < path.paths.Length; i++)
            {
                PathPoint point = default;
                point.Read(ref rd);
                path.paths[i] = point;
            }

            return path;
        }

        /// <summary>
        /// Sends the current path's id and direction, or -1 and -1 when there is none, so native
        /// can report which jump path applies at position. If native fails, or returns the same id
        /// and direction, the result is false and the caller's path is left as it is. Otherwise
        /// path is replaced and true is returned, even when parsing produced null.
        /// </summary>
        private static unsafe bool find_jump_path(IntPtr ptr,
            Vector3 position,
            ref NavCppJumPath path)
        {
            cpp_vector3 pos = position;
            var pid = path == null ? -1 : path.pathId;
            int pdir = path == null ? -1 : path.dir;

            int id = pid;
            int dir = pdir;
            // Fixed 4096-byte stack buffer; unlike find_path, there is no retry with a larger
            // buffer.
            byte* buffer = stackalloc byte[BUFFER_SIZE];
            int size = BUFFER_SIZE;
            if (NavDll.nav_find_jump_path_buffer(ptr, pos, ref id, ref dir, buffer, ref size) != 0)
            {
                return false;
            }

            if (id == pid && dir == pdir)
            {
                return false;
            }

            path = parse_jump(buffer, size);
            if (path != null)
            {
                path.pathId = id;
            }

            return true;
        }

        /// <summary>
        /// True only when the native call returns 0 and the buffer parses to a path.
        /// </summary>
        private static unsafe bool get_jump_path_by_id(IntPtr ptr,
            int pathId,
            NavJumpDir dir,
            out NavCppJumPath path)
        {
            byte* buffer = stackalloc byte[BUFFER_SIZE];
            int size = BUFFER_SIZE;
            if (NavDll.nav_get_jump_path_buffer(ptr, pathId, (short) dir, buffer, ref size) != 0)
            {
                path = null;
                return false;
            }

            path = parse_jump(buffer, size);
            if (path != null)
            {
                path.pathId = pathId;
            }

            return path != null;
        }


        public bool GetJumpPathById(int pathId, NavJumpDir dir, out NavCppJumPath path)
        {
            if (this._ptr == IntPtr.Zero)
            {
                path = null;
                return false;
            }

            using (var locker = new Locker(this))
            {
                return get_jump_path_by_id(this._ptr, pathId, dir, out path);
            }
        }

        /// <summary>
        /// Only the position is converted; the points of the returned jump path are not converted
        /// back here.
        /// </summary>
        bool IPhysicScene.TryFindJumpPath(Vector3 pos, ref NavCppJumPath path)
        {
            if (this._ptr == IntPtr.Zero)
            {
                path = null;
                return false;
            }

            using (var locker = new Locker(this))
            {
                if (this.dynamic)
                {
                    pos = this._world_to_local.MultiplyPoint(pos);
                }

                return find_jump_path(this._ptr, pos, ref path);
            }
        }

        /// <summary>
        /// The direction is normalized before the call. On a hit, native returns 0, overwrites
        /// orign with the hit point and puts the triangle in its t field.
        /// </summary>
        private static bool raycast(IntPtr ptr, Ray ray, out Vector3 hit, out int triangle)
        {
            cpp_vector3 orign = ray.origin;
            var d = ray.direction;
            var normdir = (cpp_vector3) d.normalized;
            if (NavDll.nav_raycast(ptr, ref orign, normdir) == 0)
            {
                hit = orign;
                triangle = orign.t;
                return true;
            }

            hit = default;
            triangle = -1;
            return false;
        }

        /// <summary>
        /// Same as the three-argument overload with radius 0.
        /// </summary>
        public bool TryGetNearestPassablePosition(ref Vector3 pos, ref int tri)
        {
            return this.TryGetNearestPassablePosition(ref pos, ref tri, 0);
        }

        /// <summary>
        /// pos changes only on success, and the helper writes tri only then; a failed search leaves
        /// both as passed.
        /// </summary>
        public bool TryGetNearestPassablePosition(ref Vector3 pos, ref int tri, float radius)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                var result = pos;
                if (this.dynamic)
                {
                    result = this._world_to_local.MultiplyPoint(result);
                }

                var ret = get_neareast_passable_position(this._ptr, radius, ref result, ref tri);
                if (ret && this.dynamic)
                {
                    result = this._local_to_world.MultiplyPoint(result);
                }

                if (ret)
                {
                    pos = result;
                }

                return ret;
            }
        }

        /// <summary>
        /// Steps the native agent simulation by the time since the last step. A gap larger than 1e6
        /// in either direction resets the clock without stepping; for example, _updatetime 0 with
        /// now 2,000,000. Deltas at or below 0.0001, negative ones included, neither step nor move
        /// the clock, so short intervals add up until one exceeds the threshold.
        /// </summary>
        public void UpdateAgents(double now, IList<IModelEntity> entities, IList<IBullet> bullets,
            IList<CollideWall> walls)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return;
            }

            using (var locker = new Locker(this))
            {
                float delta = (float) (now - this._updatetime);
                if (Math.Abs(delta) > 1e+6f)
                {
                    this._updatetime = now;
                    delta = 0;
                }

                if (delta > 0.0001)
                {
                    this._updatetime = now;
                    update_agents(this, delta, entities, bullets, walls, this.dynamic, ref this._world_to_local);
                }
            }
        }

        /// <summary>
        /// Scratch arrays shared by all NavScene instances; they only grow, to the largest count
        /// seen, and are reused between calls.
        /// </summary>
        private static cpp_agent[] agent_stream = new cpp_agent[100];
        private static cpp_bullet[] bullet_stream = new cpp_bullet[100];

        /// <summary>
        /// Entities fill slots [0, entity count) and walls follow them, so n is entities plus
        /// walls; bullets use their own array. With no entities and no walls it returns before the
        /// native call, even when there are bullets. Slots past n and m keep data from earlier
        /// calls. Results are copied back to entities and bullets, but not to walls, and only when
        /// native does not return -1.
        /// </summary>
        private static unsafe void update_agents(NavScene scene,
            float delta,
            IList<IModelEntity> entityList,
            IList<IBullet> bulletList,
            IList<CollideWall> walls,
            bool translate,
            ref Matrix4x4 world_to_local)
        {
            cpp_rvo setting = new cpp_rvo() {delta = delta};
            var n = entityList.Count + walls.Count;
            var m = bulletList.Count;

            if (n == 0)
            {
                return;
            }

            if (agent_stream.Length < n)
            {
                agent_stream = new cpp_agent[n];
            }


            if (bullet_stream.Length < m)
            {
                bullet_stream = new cpp_bullet[m];
            }


            for (var i = 0; i < entityList.Count; i++)
            {
                var entity = entityList[i];

                PhysicTransfer.to_agents(entity, ref agent_stream[i], translate, ref world_to_local);
            }

            var wallstart = entityList.Count;
            for (var i = wallstart; i < n; i++)
            {
                var wall = walls[i - wallstart];
                PhysicTransfer.to_wall(wall, ref agent_stream[i]);
            }


            for (var i = 0; i < m; i++)
            {
                PhysicTransfer.to_bullet(bulletList[i], ref bullet_stream[i]);
            }

            int ret;
            // Both arrays stay pinned for the whole call so native code can read and write them in
            // place.
            fixed (cpp_agent* ptr = agent_stream)
            {
                fixed (cpp_bullet* bp = bullet_stream)
                {
                    ret = NavDll.nav_update_agent(scene._ptr, setting, ptr, n, bp, m);
                }
            }


            if (ret != -1)
            {
                for (var i = 0; i < entityList.Count; i++)
                {
                    var entity = entityList[i];
                    PhysicTransfer.back_agents(scene, ref agent_stream[i], entity);
                }

                for (var i = 0; i < m; i++)
                {
                    PhysicTransfer.back_bullet(ref bullet_stream[i], bulletList[i]);
                }
            }
        }

        /// <summary>
        /// A non-positive length fails with dst = src. Otherwise native moves from along the
        /// normalized direction, and 0 means success.
        /// </summary>
        private static bool try_pushcast(IntPtr ptr,
            Vector3 src,
            Vector3 dir, float radius, float length,
            out Vector3 dst)
        {
            if (length <= 0)
            {
                dst = src;
                return false;
            }

            cpp_vector3 from = src;
            cpp_vector3 dt = dir.normalized;

            var result = NavDll.nav_pushcast(ptr, ref from, dt, radius, length);
            dst = from;
            return result == 0;
        }

        /// <summary>
        /// True when native returns a positive value; pos and the layer offset from the t field are
        /// copied out whatever the outcome.
        /// </summary>
        private static bool try_blockray(IntPtr ptr,
            Vector3 src, Vector3 dst, float radius,
            out Vector3 pos, out int lyoffset)
        {
            cpp_vector3 s = src;
            cpp_vector3 d = dst;

            var ret = NavDll.nav_blockray(ptr, ref s, d, radius);
            pos = s;
            lyoffset = s.t;
            return ret > 0;
        }

        private static bool try_screen_passable(IntPtr ptr,
            Vector3 src, Vector3 dir, float length, out Vector3 dst)
        {
            if (length <= 0)
            {
                dst = src;
                return false;
            }

            cpp_vector3 s = src;
            cpp_vector3 d = dir.normalized;
            var ret = NavDll.nav_screen_passable(ptr, ref s, d, length);
            dst = s;
            return ret == 0;
        }

        /// <summary>
        /// Coordinates are copied back only when native returns 0; the t field is not used.
        /// </summary>
        private static bool try_get_surface(IntPtr ptr, ref Vector3 pos)
        {
            cpp_vector3 cpp = pos;
            if (NavDll.nav_get_height(ptr, ref cpp) == 0)
            {
                pos.x = cpp.x;
                pos.y = cpp.y;
                pos.z = cpp.z;
                return true;
            }

            return false;
        }

        private static bool try_get_normal(IntPtr ptr, ref Vector3 pos)
        {
            cpp_vector3 cpp = pos;
            if (NavDll.nav_get_normal(ptr, ref cpp) == 0)
            {
                pos.x = cpp.x;
                pos.y = cpp.y;
                pos.z = cpp.z;
                return true;
            }

            return false;
        }

        /// <summary>
        /// On a native 0 it copies the position and takes the triangle from t; otherwise both are
        /// left unchanged.
        /// </summary>
        private static bool get_neareast_passable_position(IntPtr ptr,
            float radius,
            ref Vector3 position, ref int triangle)
        {
            cpp_vector3 posx = position;
            if (NavDll.nav_get_nearest_passable_position(ptr, radius, ref posx) == 0)
            {
                position.x = posx.x;
                position.y = posx.y;
                position.z = posx.z;
                triangle = posx.t;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a yaw in degrees into a forward vector, transforms it as a direction and reads the
        /// yaw back. Example: with a +90° Y rotation, val 0 gives (0,0,1), then (1,0,0), then 90.
        /// Results fall in [0, 360).
        /// </summary>
        private static float transfer_orient(float val, ref Matrix4x4 matrix)
        {
            var q = Quaternion.AngleAxis(val, Vector3.up);
            var dir = q * Vector3.forward;
            dir = matrix.MultiplyVector(dir);
            q = Quaternion.LookRotation(dir, Vector3.up);
            return q.eulerAngles.y;
        }


        /// <summary>
        /// Static scenes return the angle unchanged in both directions.
        /// </summary>
        public float WorldToLocalOrient(float val)
        {
            return this.dynamic ? transfer_orient(val, ref this._world_to_local) : val;
        }

        public float LocalToWorldOrient(float val)
        {
            return this.dynamic ? transfer_orient(val, ref this._local_to_world) : val;
        }


        /// <summary>
        /// No space conversion is applied to pos or lookat; pos is written only when native returns
        /// 0.
        /// </summary>
        public bool FindCameraPosition(ref Vector3 pos, Vector3 lookat)
        {
            if (this._ptr == IntPtr.Zero)
            {
                return false;
            }

            using (var locker = new Locker(this))
            {
                cpp_vector3 p = pos;
                cpp_vector3 vec = lookat;

                var ret = NavDll.nav_find_camera_position(this._ptr, ref p, vec);
                if (ret == 0)
                {
                    pos = p;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Zeroes the handle first so that new calls take their early exits, or throw in Locker. It
        /// then waits in 10 ms sleeps for the in-flight count to reach zero, up to 10,000,000
        /// waits, before removing the native scene. A second call finds the saved handle zero and
        /// removes nothing.
        /// </summary>
        private void do_dispose()
        {
            var tmp = this._ptr;
            this._ptr = IntPtr.Zero;

            var ctn = 0;
            while (this._cntlock > 0 && ctn++ < 10000000)
            {
                System.Threading.Thread.Sleep(10);
                GlobalLogger.Log($"wait all cntlock:{this._cntlock}");
                // wait all method is ended and then dispose nav_ptr
            }

            if (tmp != IntPtr.Zero)
            {
                NavDll.nav_remove_scene(tmp);
            }
        }

        /// <summary>
        /// Increments before checking the handle. On throw, the constructor lowers the count again
        /// before exiting, since Dispose is not called.
        /// </summary>
        private struct Locker : IDisposable
        {
            private NavScene _scene;

            public Locker(NavScene sc)
            {
                this._scene = sc;
                System.Threading.Interlocked.Increment(ref this._scene._cntlock);
                if (sc._ptr == IntPtr.Zero)
                {
                    System.Threading.Interlocked.Decrement(ref this._scene._cntlock);
                    throw new Exception("Nav Scene CPP is nil");
                }
            }

            /// <summary>
            /// Clears the scene reference so that a second Dispose on the same copy decrements
            /// nothing.
            /// </summary>
            public void Dispose()
            {
                if (this._scene != null)
                {
                    System.Threading.Interlocked.Decrement(ref this._scene._cntlock);
                }

                this._scene = null;
            }
        }

        /// <summary>
        /// Runs do_dispose when Dispose was never called.
        /// </summary>
        ~NavScene()
        {
            this.do_dispose();
        }

        /// <summary>
        /// Finalization is suppressed after an explicit release so the finalizer does not run
        /// do_dispose again.
        /// </summary>
        public void Dispose()
        {
            this.do_dispose();
            GC.SuppressFinalize(this);
        }
    }
}
