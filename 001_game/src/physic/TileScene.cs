/*
 * Wraps a native tile-grid navigation scene, reached through NavDll, behind the physics-scene and
 * area-of-interest interfaces: path finding, ray and push casts, passability queries, terrain
 * flags, per-frame agent and bullet simulation, and a per-cell registry of entity ids. The
 * constructor loads the stored nav data from a NavTile_Dll into a native handle (_ptr), and every
 * public query first checks that handle and returns a neutral result when it is zero. Most native
 * calls are wrapped in a Locker, which only counts open calls so that disposal can wait for them
 * to finish before the native scene is freed. When dynamic is set, world coordinates are mapped
 * into the scene's local space before a native call and results are mapped back afterwards. Large
 * id and path results are written by native code into pooled 5000-byte buffers that are zeroed and
 * returned to a static stack after use.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.ai.firefx;
using game.manager;
using pure.physic;
using pure.refactor.serialize;
using pure.stateMachine;
using pure.utils.debug;
using pure.utils.mathTools;
using UnityEngine;

namespace game.physic
{
    /// <summary>
    /// The same instance serves as IPhysicScene for movement queries and as IAoi for entity
    /// lookups; a layer-0 scene registers itself as SceneCenter.aoi during init.
    /// </summary>
    public class TileScene:
        IPhysicScene,IDisposable,IAoi
    {
        #region tile_block

        /// <summary>
        /// Per-entity record of the grid cell the entity is currently registered in on the native
        /// side, stored in IMovable.aoiblock; -1 in row or col means it is not registered.
        /// </summary>
        private class tile_block:IAoiBlock
        {
            private readonly TileScene _scene;
            /// <summary>
            /// Set by IAoi.Insert after a successful native insert and reset to -1 by Remove or by
            /// a failed insert.
            /// </summary>
            public int row = -1;
            public int col = -1;

            public tile_block(TileScene sc)
            {
                _scene = sc;
                 _scene = sc;
            }

            /// <summary>
            /// Removes the entity's id from its recorded cell. The fields are cleared to -1 before
            /// the native call, so a later Insert always re-registers. For example, a block at
            /// (4,2) issues tile_remove_entity(4,2,id) and ends at (-1,-1). An entity that is not
            /// an IEntity returns without touching the fields.
            /// </summary>
            public void Remove(IMovable entity)
            {
                using (new Locker(_scene))
                {
                    // A disposed scene has no native grid left to remove from.
                    if (_scene._ptr == IntPtr.Zero)
                        return;
                    IEntity ie = entity as IEntity;
                    if (ie == null)
                        return;

                    int r;
                    int c;
                    r = row;
                    c = col;
                    col = -1;
                    row = -1;
                
                    // The native removal is skipped when the block was never placed, so removing
                    // an unregistered entity is a no-op.
                    if(r>= 0&& c>= 0)
                        NavDll.tile_remove_entity(_scene._ptr, r, c, ie.id);
                }
            }
        }
        #endregion

        #region member

        /// <summary>
        /// 阻挡层
        /// </summary>
        public short layer { get;}
        /// <summary>
        /// 有动态的点放在场景进行，则必须以場景动态刷新
        /// </summary>
        public bool dynamic { get;}
        public Transform transform { get;}
        public Matrix4x4 worldToLocal
        {
            get { return _world_to_local; }
        }
        public Matrix4x4 localToWorld
        {
            get { return _local_to_world; }
        } 
        public Rect rect { get; private set; }
        /// <summary>
        /// Both error and disposed report the same condition: no native scene handle. This covers
        /// nav data that failed to load as well as a scene already disposed.
        /// </summary>
        public bool error
        {
            get { return _ptr == IntPtr.Zero; }
        }
        public bool disposed
        {
            get { return _ptr == IntPtr.Zero; }
        }

        
        /// <summary>
        /// Reads the grid description straight from native code. If the handle is zero, it returns
        /// a default-constructed tile_info.
        /// </summary>
        private pure.physic.tile_info get_info()
        {
            tile_info ti = new tile_info();
            if (_ptr != IntPtr.Zero)
                NavDll.tile_map_info(_ptr,ref ti);
            return ti;
        }
        /// <summary>
        /// Native scene handle. It is created in init and set to zero first thing in do_dispose, so
        /// zero means unusable and every method tests it.
        /// </summary>
        private IntPtr _ptr;
        private NavTile_Dll _tile;

        /// <summary>
        /// 列数
        /// </summary>
        public int col { get;private set; }
        /// <summary>
        /// 行数
        /// </summary>
        public int row { get; private set; }
        /// <summary>
        /// 戈子大小
        /// </summary>
        public float tilesize { get; private set; }
        /// <summary>
        /// 平砍砖块代价
        /// </summary>
        public float dcost { get; private set; }

        #endregion

        #region a* path move

        /// <summary>
        /// 前一次计算时间
        /// </summary>
        private double _updatetime;
        /// <summary>
        /// Both matrices stay identity unless dynamic is set, in which case the constructor and
        /// Update copy them from the transform.
        /// </summary>
        private Matrix4x4 _world_to_local = Matrix4x4.identity;
        private Matrix4x4 _local_to_world = Matrix4x4.identity;
        

        #endregion
        

        /// <summary>
        /// Captures the transform and blocking layer from the nav component and then loads the
        /// native scene. If the data is unreadable, _ptr stays zero.
        /// </summary>
        public TileScene(NavTile_Dll nav)
        {
            _tile = nav;
            transform = nav.transform;
            dynamic = false;
            if (dynamic)
            {
                _world_to_local = transform.worldToLocalMatrix;
                _local_to_world = transform.localToWorldMatrix;
            }
            // layer must be assigned before init, because init checks it to decide whether this
            // scene becomes the global AOI.
            layer = nav.layer;
            init();
        }

        /// <summary>
        /// Header marker compared with the first uint of the stored data to recognise nav data,
        /// either as stored or after unzipping.
        /// </summary>
        private const uint NAV_FILE_ID = 0xFABCCBAF;

        /// <summary>
        /// 使用算法，轉換出導航數據
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private static byte[] get_buffer(byte[] src)
        {
            // Raw data that already starts with the marker is used as is.
            if (new ByteReader(src).ReadUint() == NAV_FILE_ID)
                return src;

            // Otherwise the data is treated as compressed and the marker is checked again on the
            // unzipped bytes.
            src = ByteArrayTools.UnZip(src);
            if (new ByteReader(src).ReadUint() == NAV_FILE_ID)
                return src;

            // Returning null makes init return early and leave the scene with a zero handle.
            return null;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private  unsafe void init()
        {
            // The buffer is pinned only for the duration of tile_init_scene.
            byte[] src = get_buffer(_tile.storeData);
            if (src == null)
                return;

            fixed (byte* buf = src)
            {

                Rect r = new Rect();
                // The native side fills r with the scene bounds, which are published through rect
                // only once initialisation succeeds.
                _ptr = NavDll.tile_init_scene(buf, src.Length,ref r);
                if (_ptr == IntPtr.Zero)
                {
                    GlobalLogger.Error("Nav init error");
                    return;
                }
                // Grid dimensions are cached here. col, row and tilesize are later used to map
                // positions to cells in Insert.
                rect = r;
                tile_info info = new tile_info();
                NavDll.tile_map_info(_ptr, ref info);
                
                col = info.col;
                row = info.row;
                tilesize = info.size;
                dcost = info.dcost;
                // Only the layer-0 scene becomes SceneCenter.aoi; do_dispose clears it again if it
                // is still this instance.
                if(layer == 0)
                    SceneCenter.aoi = this;
            }
        }

        /// <summary>
        /// 找寻路径-按本地坐标系统
        /// <param name="ctx">找路用的上下文</param>
        /// <param name="path">最终结果</param>
        /// </summary>
        /// <remarks>路径点</remarks>
        /// <returns></returns>
        public unsafe PathFoundResult FindPath(PathFindContext ctx, out NavCppPath[] path)
        {
            // Supplies a pinned 4-byte scratch buffer as the exclusion writer for callers that
            // have nothing to exclude. The buffer only lives while the call runs.
            fixed (byte* buf = new byte[4])
            {
                return FindPath(ctx, new UnsafeByteWriter(buf, 4), out path);
            }
            
        }

        /// <summary>
        /// 使用更强的结果查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="excludes"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public PathFoundResult FindPath(PathFindContext ctx, UnsafeByteWriter excludes, out NavCppPath[] path)
        {
            // The Locker keeps disposal from freeing the native scene while the search is in
            // progress.
            using (new Locker(this))
            {
                if(_ptr == IntPtr.Zero)
                {
                    path = null;
                    return PathFoundResult.Failure;
                }
                // Only source and destination are moved into local space. The returned path points
                // are left in the scene's local coordinates.
                if (dynamic)
                {
                    ctx.source      = _world_to_local.MultiplyPoint(ctx.source);
                    ctx.destiny     = _world_to_local.MultiplyPoint(ctx.destiny);
                }
                return find_path(_ptr, ctx,excludes,out path);
                
            }
        }

        #region implement pathcontext

        /// <summary>
        /// Tile scenes report no height map, and GetSurface below flattens y to 0 to match.
        /// </summary>
        bool IPhysicScene.HeightMap()
        {
           return false;
        }

        #endregion
     

        
       
        /// <summary>
        /// 每帧刷新
        /// </summary>
        public void Update()
        {
            // Refreshes the cached matrices from the transform once per frame, only for dynamic
            // scenes. Between calls, every conversion uses the previous frame's matrices.
            if(dynamic)
            {
                _local_to_world = transform.localToWorldMatrix;
                _world_to_local = transform.worldToLocalMatrix;
            }
        }
        /// <summary>
        /// 射线碰撞
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="hit"></param>
        /// <param name="triangle"></param>
        /// <returns></returns>
        public bool Raycast(Ray ray, out Vector3 hit,out int triangle)
        {
            // On a zero handle, the method reports no hit, with triangle -1 and a default hit
            // point.
            using (new Locker(this))
            {
                if(_ptr == IntPtr.Zero)
                {
                    triangle = -1;
                    hit = default(Vector3);
                    return false;
                }

                if (dynamic)
                {
                    // The origin is converted as a point and the direction as a vector, so
                    // translation only affects the origin.
                    Vector3 p = _world_to_local.MultiplyPoint(ray.origin);
                    Vector3 d = _world_to_local.MultiplyVector(ray.direction);
                    ray = new Ray(p, d);       
                }

                // The native raycast returns the hit point in the origin struct and the tile index
                // in its t field.
                bool ret = raycast(_ptr, ray, out hit, out triangle);
                if (ret && dynamic)
                {
                    hit = _local_to_world.MultiplyPoint(hit);
                }
                return ret;
            }
        }

        /// <summary>
        /// 获取位置信息-查询通行性
        public bool GetLocationInfo(ref NavLocationInfo info)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;
                // Converts through cpp_location_info for the native call and copies back only when
                // the native side returns 1.
                cpp_location_info  cpp = info;
                if (NavDll.tile_get_location_info(_ptr, ref cpp) == 1)
                {
                    info = (NavLocationInfo)cpp;
                    return true;
                }
                // On failure, only passable is overwritten; the other fields keep whatever the
                // caller passed in.
                info.passable = false;
                return false;
            }
        }

        /// <summary>
        /// 获取地表形状-3d场景用到
        public Vector3 GetSurface(Vector3 position)
        {
            // Drops the height component and does not consult native data. For example, (3,7,5)
            // becomes (3,0,5).
            position.y = 0;
            return position;
        }

        /// <summary>
        /// Every tile is treated as flat ground, so the normal is always straight up.
        /// </summary>
        Vector3 IPhysicScene.GetNormal(Vector3 position)
        {
            return Vector3.up;
        }

        /// <summary>
        /// 射线碰撞
        /// *返回的dst主要是做y轴的计算用，主要是用在战场中，会判定高度设置*
        /// </summary>
        /// <param name="src">起点</param>
        /// <param name="dst">终点</param>
        /// <param name="radius">限制半径</param>
        /// <param name="pos">碰撞点</param>
        /// <param name="lyoff">层级偏移值</param>
        /// <returns>返回真代表碰撞，返回假则代表未碰撞</returns>
        public bool Rayblock(Vector3 src, Vector3 dst, float radius, out Vector3 pos, out int lyoff)
        {
            using (new Locker(this))
            {
                // Without a native scene, the ray counts as blocked immediately at its start point
                // with layer offset 0.
                if (_ptr == IntPtr.Zero)
                {
                    pos = src;
                    lyoff = 0;
                    return true;
                }


                if (dynamic)
                {
                    src = _world_to_local.MultiplyPoint(src);
                    dst = _world_to_local.MultiplyPoint(dst);
                }
                // Returns true when the native blockray result is positive; pos is where the ray
                // stopped and lyoff comes from the t field.
                bool ret = try_blockray(_ptr, src, dst, radius, out pos, out lyoff);
                if (dynamic)
                {
                    pos = _local_to_world.MultiplyPoint(pos);
                }
                return ret;
            }
        }

        /// <summary>
        /// 遮罩移动 
        /// </summary>
        /// <param name="local_pos">本地坐标系下产生的位置</param>
        /// <param name="world_dir">基于世界坐标系下的移动方向</param>
        /// <param name="radius">碰撞圆半径</param>
        /// <param name="length">推动距离</param>
        /// <param name="dst">达到的最终位置</param>
        /// <returns>移动成功则移动，不成功则拒绝移动</returns>
        public bool TryPush(Vector3 local_pos, Vector3 world_dir, float radius, float length, out Vector3 dst)
        {
            // dst is assigned before locking so the out value is defined on every early return.
            dst = Vector3.zero;
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;
                if (dynamic)
                {
                    // Only the direction is converted. local_pos is expected to be in local space
                    // already, and dst is returned in local space without conversion.
                    world_dir = _world_to_local.MultiplyVector(world_dir);
                }
                // try_pushcast rejects a non-positive length before calling native code.
                return try_pushcast(_ptr, local_pos, world_dir, radius, length, out dst);
            }
        }

        /// <summary>
        /// 从原点不超过距离找最近目标
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dir"></param>
        /// <param name="length"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        public bool TryScreenPassable(Vector3 src, Vector3 dir, float length, out Vector3 dst)
        {
            // Unlike TryPush, both the start point and the result pass through the matrices here.
            dst = Vector3.zero;
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;
                if (dynamic)
                {
                    src = _world_to_local.MultiplyPoint(src);
                    dir = _world_to_local.MultiplyVector(dir);
                }
                // A non-positive length returns false with dst equal to the converted src.
                bool ret = try_screen_passable(_ptr, src, dir, length, out dst);
                if (ret && dynamic)
                {
                    dst = _local_to_world.MultiplyPoint(dst);
                }
                return ret;
            }
        }

        /// <summary>
        /// find up tile
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="triangle"></param>
        /// <returns></returns>
        public bool GetTriangle(Vector3 pos, out int triangle)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                {
                    triangle = -1;
                    return false;
                }

                if (dynamic)
                {
                    pos = _world_to_local.MultiplyPoint(pos);
                }
                cpp_vector3  cpp = pos;
                // The native call returns -1 when no tile lies under the point; otherwise it
                // writes the tile index into cpp.t.
                if (NavDll.tile_get_tile_under_pos(_ptr, ref cpp) != -1)
                {
                    triangle = cpp.t;
                    return true;
                }
                triangle = -1;
                return false;
            }
        }

        /// <summary>
        /// 设置地形属性
        /// </summary>
        /// <param name="triangle"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public bool SetTerrainMode(int triangle, TerrainMode mode)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;
                // TerrainMode is cast to short for the native call, and only a return of 1 counts
                // as success.
                return NavDll.tile_set_terrain_mode(_ptr, triangle, (short)mode) == 1;
            }
            
        }
        /// <summary>
        /// 设置多个地形属性
        /// </summary>
        /// <param name="triangles"></param>
        /// <param name="size"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public  bool SetTerrainMode(int[] triangles,int size,TerrainMode mode)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;
                // Passes the first element by reference so native code reads size ints from the
                // array. size must not exceed triangles.Length, and the array needs at least one
                // element.
                return NavDll.tile_set_terrain_mode_list(_ptr, ref triangles[0], size, (short)mode) == 1;
            }
        }
        /// <summary>
        /// 获取指定点是否通行
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool GetPassable(Vector3 pos)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;

                if (dynamic)
                {
                    pos = _world_to_local.MultiplyPoint(pos);
                }
                cpp_vector3 cpp = pos;
                // The position is passed by value and the native result is compared with 1.
                return NavDll.tile_get_passable(_ptr, cpp) == 1;
            }
            
        }

        /// <summary>
        /// 尝试找到跳点
        /// </summary>
        /// <param name="pos">指定位置</param>
        /// <param name="path"></param>
        /// <returns></returns>
        public  bool TryFindJumpPath(Vector3 pos, ref NavCppJumPath path)
        {
            // Jump paths are not supported by tile scenes: the three jump methods only return
            // false, with an empty path where one is required.
            return false;
        }

        /// <summary>
        /// 指定路径id 跳跃跳点
        /// </summary>
        /// <param name="pathId"></param>
        /// <param name="dir"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool GetJumpPathById(int pathId, NavJumpDir dir,out NavCppJumPath path)
        {
            path = new NavCppJumPath();
            return false;
        }

        /// <summary>
        /// 设置跳跃通行性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public  bool SetJumpPathPolicy(int path, NavDirection dir)
        {
            return false;
        }

        /// <summary>
        /// 根据指定点找最近的通行点
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tri"></param>
        /// <returns></returns>
        /// <remarks>颗粒度至少要大于0.5</remarks>
        public bool TryGetNearestPassablePosition(ref Vector3 pos,ref int tri)
        {
            // A radius of 0 is forwarded to the native search as is.
            return TryGetNearestPassablePosition(ref pos, ref tri, 0 );
        }

        /// <summary>
        /// 根据指定点找最近的通行点
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tri"></param>
        /// <param name="radius">搜索范围</param>
        /// <returns></returns>
        /// <remarks>颗粒度至少要大于0.5</remarks>
        public  bool TryGetNearestPassablePosition(ref Vector3 pos, ref int tri, float radius)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return false;
                // Works on a copy so pos is only changed at the end. On failure, it is written
                // back with the value it came in with.
                Vector3 srcpos = pos;
                if (dynamic)
                {
                    srcpos = _world_to_local.MultiplyPoint(srcpos);
                }
                // On success, tri receives the tile of the found position; on failure, tri is left
                // unchanged.
                bool ret = get_neareast_passable_position(_ptr, radius, ref srcpos, ref tri);
                if (ret && dynamic)
                {
                    srcpos = _local_to_world.MultiplyPoint(srcpos);
                }
                pos = srcpos;
                return ret;
            }
        }
        #region agent
        /// <summary>
        /// Marshalling arrays shared by every TileScene instance. They start at 100 entries and
        /// update_agents only ever replaces them with larger ones.
        /// </summary>
        private static cpp_agent[] agent_stream = new cpp_agent[100];
        private static cpp_bullet[] bullet_stream = new cpp_bullet[100];
        /// <summary>
        /// Advances the native agent simulation by the time elapsed since the previous call. now
        /// must use the same unit and origin as earlier calls.
        /// </summary>
        public void UpdateAgents(double now, IList<IModelEntity> entities, IList<IBullet> bullets, IList<CollideWall> walls)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return;

                // A jump larger than 1000000 in either direction, such as the first call when
                // _updatetime is still 0 and now is 5000000, only resets the baseline and
                // simulates nothing.
                float delta = (float)( now - _updatetime);
                if (Mathf.Abs(delta) > 1000000)
                {
                    _updatetime = now;
                    delta = 0;
                }

                // A zero or negative delta skips the update and keeps the old baseline, so
                // repeated or backwards times do not advance agents.
                if (delta > 0)
                {
                    _updatetime = now;
                    update_agents(this, delta, entities, bullets, walls,dynamic,ref _world_to_local);
                }
            }
            
        }
        /// <summary>
        /// Converts a yaw angle in degrees through a matrix by rotating forward around up,
        /// transforming that direction and reading back its yaw. With identity, 90 gives forward
        /// (1,0,0) and returns 90; a matrix rotating 30 degrees about y turns 90 into 120.
        /// </summary>
        private static float transfer_orient(float val,ref Matrix4x4 matrix)
        {
            Quaternion q = Quaternion.AngleAxis(val, Vector3.up);
            Vector3 v = q * Vector3.forward;
            v = matrix.MultiplyVector(v);
            q = Quaternion.LookRotation(v,Vector3.up);
            return q.eulerAngles.y;
        }

        /// <summary>
        /// For non-dynamic scenes, both orientation conversions return the angle unchanged.
        /// </summary>
        public float WorldToLocalOrient(float val)
        {
            if (!dynamic)
                return val;
            return transfer_orient(val,ref _world_to_local);
        }
        public float LocalToWorldOrient(float val)
        {
            if (!dynamic)
                return val;
            return transfer_orient(val, ref _local_to_world);
        }
        #endregion

        #region method

        public bool FindCameraPosition(ref Vector3 pos, Vector3 lookat)
        {
            // Tile scenes provide no camera placement, and calling this always throws.
            throw  new NotImplementedException("tile scene not support FindCameraPosition");
        }

        #endregion

        #region dispose

        /// <summary>
        /// Clears the handle first so that new calls see a zero handle and return early, then waits
        /// for Locker scopes still open, polling every 10 ms, before freeing the native scene.
        /// </summary>
        private void do_dispose()
        {
            var d = _ptr;
            _ptr= IntPtr.Zero;
            int cnt = 0;
            // The wait gives up after 10000000 polls and frees the scene even if calls are still
            // counted.
            while (_cntlock > 0&& cnt++< 10000000)
            {
                System.Threading.Thread.Sleep(10);
                GlobalLogger.Log("wait all cntlock:" + _cntlock);
            }

            // The local copy d makes a second dispose find zero in _ptr and skip the native free.
            if (d != IntPtr.Zero)
                NavDll.tile_remove_scene(d);
            // Clears the global AOI only if it still points at this scene, so a newer scene that
            // took its place is left alone.
            if (SceneCenter.aoi ==this)
                SceneCenter.aoi = null;
        }

        /// <summary>
        /// The finalizer calls the same path as Dispose, so an undisposed scene still frees its
        /// native memory at collection.
        /// </summary>
        ~TileScene()
        {
            do_dispose();
        }
      
        public void Dispose()
        {
            do_dispose();
            // After an explicit dispose, the finalizer is suppressed so the native scene is not
            // processed a second time.
            GC.SuppressFinalize(this);
        }

        #endregion


        #region bullet runtime

        


        /// <summary>
        /// Packs entities and then walls into agent_stream and bullets into bullet_stream, runs one
        /// native step over both arrays, and copies the results back to entities and bullets only.
        /// </summary>
        private static unsafe  void update_agents(TileScene scene,
            float delta,
            IList<IModelEntity>    entityList,
            IList<IBullet> bulletList,
            IList<CollideWall> walls,
            bool translate,
            ref Matrix4x4    world_to_local)
        {
            cpp_rvo rvo = new cpp_rvo {delta = delta};

           
            // Walls share the agent array after the entities. With 3 entities and 2 walls, slots
            // 0-2 hold entities and 3-4 hold walls.
            int a_count = entityList.Count + walls.Count;
            int b_count = bulletList.Count;



            // With no entities and no walls, the step is skipped even when bullets exist.
            if (a_count == 0)
                return;

            // The arrays only grow, so slots beyond the current counts may hold stale data. Only
            // a_count and b_count entries are passed to native code.
            if (agent_stream.Length < a_count)
                agent_stream = new cpp_agent[a_count];
            if (bullet_stream.Length < b_count)
                bullet_stream = new cpp_bullet[b_count];

            // Entity positions are converted with world_to_local only when translate is true.
            for (int i = 0; i < entityList.Count; i++)
            {
                IModelEntity ety = entityList[i];
                PhysicTransfer.to_agents(ety,ref agent_stream[i],translate,ref  world_to_local);
            }

            // i counts from begin, so walls[i-begin] maps agent slot 3 back to walls[0] in the
            // example above.
            int begin = entityList.Count;
            for (int i = begin; i < a_count; i++)
            {
                CollideWall w = walls[i-begin];
                PhysicTransfer.to_wall(w, ref agent_stream[i]);
            }

            for (int i = 0; i < b_count; i++)
            {
                IBullet ety = bulletList[i];
                PhysicTransfer.to_bullet(ety,ref bullet_stream[i]);
            }

            int ret;
            // Both arrays are pinned together so native code can read and write them in place
            // during the single call.
            fixed (cpp_agent* ptr = agent_stream)
            {
                fixed (cpp_bullet* ptr_bullet = bullet_stream)
                {
                    ret = NavDll.tile_update_agent(scene._ptr, rvo, ptr, a_count, ptr_bullet, b_count);
                }
            }

            // A -1 result leaves all managed entities and bullets unchanged for this frame.
            if (ret != -1)
            {
                // Only the entityList.Count leading slots are read back; wall slots are input
                // only.
                for (int i = 0; i < entityList.Count; i++)
                {
                    PhysicTransfer.back_agents(scene,ref agent_stream[i],entityList[i]);
                }

                for (int i = 0; i < b_count; i++)
                {
                    PhysicTransfer.back_bullet(ref bullet_stream[i],bulletList[i]);
                }
            }
        }
     
      

      

        #endregion

        #region aoi

        /// <summary>
        /// Registers the entity in the grid cell under its position. Native code is only called
        /// when the cell differs from the one recorded in its tile_block.
        /// </summary>
        void IAoi.Insert(IMovable entity)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return;

                // Entities that are not IEntity have no id to store and are ignored.
                if (!(entity is IEntity ent))
                    return;
                long id = ent.id;
                // The tile_block is created lazily and kept on the entity, so later inserts can
                // compare cells and remove the old entry.
                tile_block block = entity.aoiblock as tile_block;
                if (block == null)
                {
                    entity.aoiblock = block = new tile_block(this);
                }

                int r;
                int c;
                // Rows come from z and columns from x. With tilesize 2, position (5,0,9) maps to
                // row 4, column 2. The int cast truncates toward zero, so -1.5 also maps to 0.
                r = (int) (entity.position.z/tilesize);
                c = (int) (entity.position.x/tilesize);
                // If the cell is unchanged, nothing is done, which keeps per-frame reinsertion
                // cheap for entities that stay in one tile.
                if (r != block.row || c != block.col)
                {
                    block.Remove(entity);
                    // On failure, the block is marked unregistered and an error is logged; the old
                    // entry was already removed above.
                    if (NavDll.tile_insert_entity(_ptr, r, c, id) == -1)
                    {
                        block.col = -1;
                        block.row = -1;
                        GlobalLogger.Error($"insert fail:[{id:X}:{ent.name}] -> {r}: {c}, at: {entity.position} ");
                        return;
                    }
                    // The new cell is recorded only after native insertion succeeds.
                    block.row = r;
                    block.col = c;

                }
            }
           
        }

        /// <summary>
        /// Counts in-flight calls using Interlocked on _cntlock. It does not serialise callers, it
        /// only lets do_dispose wait until the count drops to zero.
        /// </summary>
        private struct Locker:IDisposable
        {
            private TileScene _scene;

            public Locker(TileScene sc)
            {
                _scene = sc;
                // The increment happens in the constructor, so the count rises as the using block
                // opens.
                System.Threading.Interlocked.Increment(ref _scene._cntlock);
            }

            void IDisposable.Dispose()
            {
                if(_scene != null)
                    System.Threading.Interlocked.Decrement(ref _scene._cntlock);

                _scene = null;
            }
        }
        /// <summary>
        /// Scope wrapper that returns its buffer to the pool at the end of a using block.
        /// </summary>
        private struct ReBuffer:IDisposable
        {
            private readonly byte[] b;
            public byte[] buffer;
            public ReBuffer(byte[] b = null)
            {
                // With no array given, it takes one from the pool itself; callers here always pass
                // obtain().
                buffer = (b == null )?  obtain() :b;
                this.b = b;
            }

            /// <summary>
            /// Setting buffer to null after returning it keeps a second Dispose from pushing the
            /// same array again.
            /// </summary>
            public void Dispose()
            {
                if (buffer != null)
                {
                    back(buffer);
                    buffer = null;
                }
            }
        }
        /// <summary>
        /// Replaces the contents of to with the entities whose ids the native grid reports inside
        /// area.
        /// </summary>
        void IAoi.GetObjectInArea<T>(in Rect area, ICollection<T> to)
        {
            // The target is cleared first, so on a zero handle or a native failure it is left
            // empty.
            to.Clear();
            if (_ptr == IntPtr.Zero)
                return;
            using (ReBuffer buf = new ReBuffer(obtain()) )
            {
                using (new Locker(this))
                {
                    unsafe
                    {
                        fixed (byte* ptr = buf.buffer)
                        {
                            long* to_ptr = (long*) ptr;
                            // cnt goes in as the buffer's capacity in ids, 5000 / 8 = 625, and
                            // native code replaces it with the number actually written.
                            int cnt = BUFFER_SIZE/sizeof(long); 
                            if(NavDll.tile_range_rolelist(_ptr,(cpp_rect)area,to_ptr,ref cnt) ==-1)
                                return;
                            for (int i = 0; i < cnt; i++)
                            {
                                long id = to_ptr[i];
                                // Ids that no longer resolve in EntityManager, or whose entity is
                                // not a T, are dropped.
                                T ety = EntityManager.Find<IEntity>(id) as T;
                                if(ety!= null)
                                    to.Add(ety);
                            }
                        }
                    }
                    
                }
            }

        }

        /// <summary>
        /// The predicate parameter is a local copy here, so state changes made by Check do not
        /// reach the caller's variable.
        /// </summary>
        void IAoi.GetObjectInArea<T, TPredicator>(in Rect area, ICollection<T> to, TPredicator predict)
        {
            collect(in area,to,ref predict);
        }

        /// <summary>
        /// Passes the caller's own predicate by reference, so state kept in the struct during Check
        /// stays visible to the caller.
        /// </summary>
        void IAoi.GetObjectInArea<T, TPredicator>(in Rect area, ICollection<T> to, ref TPredicator predict)
        {
            collect(in area,to,ref predict);
        }

        /// <summary>
        /// Same flow as the unfiltered query, with each resolved entity also passed through
        /// predict.Check before it is added.
        /// </summary>
        private unsafe void collect<T, TPredicator>(in Rect area, ICollection<T> to,ref   TPredicator predict) where T : class, IMovable where TPredicator : struct, IAOIPredicator<T>
        {
            to.Clear();
            if (_ptr == IntPtr.Zero)
                return;
            using (ReBuffer buf = new ReBuffer(obtain()) )
            {
                using (new Locker(this))
                {
                
                    fixed (byte* ptr = buf.buffer)
                    {
                        long* to_ptr = (long*) ptr;
                        int cnt = BUFFER_SIZE/sizeof(long); 
                        if(NavDll.tile_range_rolelist(_ptr,(cpp_rect)area,to_ptr,ref cnt) ==-1)
                            return;
                        for (int i = 0; i < cnt; i++)
                        {
                            long id = to_ptr[i];
                            T ety = EntityManager.Find<IEntity>(id) as T;
                            // Check is only called for ids that resolve to a T, so it never sees
                            // null.
                            if(ety!= null  && predict.Check(ety))
                                to.Add(ety);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many ids the native grid stores in cell (r, c). The cell index is row-major:
        /// with 50 columns, (2,3) is 103. r and c are not range-checked here.
        /// </summary>
        public int GetRoleCount(int r, int c)
        {
            using (new Locker(this))
            {
                if (_ptr == IntPtr.Zero)
                    return 0;
                int col = this.get_info().col;
                // The column count is read fresh from native info rather than from the cached col
                // property.
                int no = r*col + c;
                return NavDll.tile_rolecount(_ptr, no);
            }
        }

        /// <summary>
        /// Appends, without clearing to first, the entities in cell (r, c) that are of type T.
        /// </summary>
        public unsafe void GetRoleList<T>(int r, int c, ICollection<T> to)
        {
            using (ReBuffer buf = new ReBuffer(obtain()) )
            {
                using (new Locker(this))
                {
                    if (_ptr == IntPtr.Zero)
                        return;
                    int col = this.get_info().col;
                    int no = r*col + c;

                    fixed (byte* ptr = buf.buffer)
                    {
                        long* to_ptr = (long*) ptr;
                        int cnt = BUFFER_SIZE / sizeof(long); 
                        if (NavDll.tile_rolelist(_ptr, no, to_ptr,ref cnt) == -1)
                            return ;
                        for (int i = 0; i < cnt; i++)
                        {
                            long id = to_ptr[i];
                            IEntity ent = EntityManager.Find<IEntity>(id);
                            // Entities of other types and ids missing from EntityManager are
                            // skipped.
                            if (ent is T e)
                            {
                                to.Add(e);
                            }
                        }
                    }
                }
                    
            }
            

        }

        #endregion

        #region cpp version

        /// <summary>
        /// 障碍检测
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="radius"></param>
        /// <param name="pos"></param>
        /// <param name="lyoffset"></param>
        /// <returns></returns>
        private static bool try_blockray(IntPtr ptr,Vector3 src, Vector3 dst, float radius,out Vector3 pos,out int lyoffset)
        {
            // The native call moves s to where the movement stopped, and its t field carries the
            // layer offset.
            cpp_vector3 s = src;
            cpp_vector3 d = dst;
            int ret = NavDll.tile_blockray(ptr,ref s, d, radius);
            pos = s;
            // Callers treat a positive native result as a collision.
            lyoffset = s.t;
            return ret > 0;
        }

        /// <summary>
        /// 近战箱体z形微拱探测
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dir"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        private static bool try_pushcast(IntPtr ptr,Vector3 src, Vector3 dir,float radius,float length,out Vector3 dst)
        {
            // A non-positive length returns no movement and reports failure without calling native
            // code.
            if (length <= 0)
            {
                dst = src;
                return false;
            }
            // The direction is passed through IntDegree(8) before normalising, so native code gets
            // the adjusted unit vector rather than the raw input.
            dir =  dir.IntDegree(8);
            cpp_vector3 s = src;
            cpp_vector3 d = dir.normalized;
            int ret = NavDll.tile_pushcast(ptr,ref s, d, radius,length);
            dst = s;
            return ret != -1;
        }
        /// <summary>
        /// 一条射线1:4探测，返回地形可通行点
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dir"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        private static bool try_screen_passable(IntPtr ptr,Vector3 src,Vector3 dir,float length,out Vector3 dst)
        {
            // Same guard as try_pushcast: a non-positive length returns src and reports failure.
            if (length <= 0)
            {
                dst = src;
                return false;
            }
            var cs = (cpp_vector3)src;
            // The direction is normalised so length alone sets how far the probe reaches.
            var cd = (cpp_vector3)dir.normalized;
            int ret = NavDll.tile_screen_passable(ptr, ref cs, cd, length);
            dst = cs;
            return ret != -1;
        }
        /// <summary>
        /// 射线碰撞地表
        /// </summary>
        /// <param name="ptr"></param>
        /// <param name="ray"></param>
        /// <param name="hit"></param>
        /// <param name="triangle"></param>
        /// <returns></returns>
        private static bool raycast(IntPtr ptr, Ray ray, out Vector3 hit, out int triangle)
        {
            // The native raycast overwrites origin with the hit point and its t field with the
            // tile index, and expects a unit direction.
            cpp_vector3 origin = ray.origin;
            cpp_vector3 direction = ray.direction.normalized;
            if (NavDll.tile_raycast(ptr, ref origin, direction) != -1)
            {
                hit = origin;
                // Returns -1 in triangle on every miss, which callers use as the no-tile value.
                triangle = origin.t;
                return true;
            }
            hit = default(Vector3);
            triangle = -1;
            return false;
        }
        private static bool get_neareast_passable_position(IntPtr ptr, float radius, ref Vector3 position,ref int triangle)
        {
            cpp_vector3 cpos = position;
            // position and triangle are written only when the native call returns 1; on failure,
            // both keep their input values.
            if (NavDll.tile_get_nearest_passable_position(ptr, radius, ref cpos) == 1)
            {
                position.x = cpos.x;
                position.y = cpos.y;
                position.z = cpos.z;
                triangle = cpos.t;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs the native search into a pooled buffer and wraps the resulting points as a single
        /// NavCppPath without jump information.
        /// </summary>
        private static  unsafe PathFoundResult find_path(IntPtr ptr,
            PathFindContext ctx, 
            UnsafeByteWriter excludes, 
            out NavCppPath[] path)
        {
            path = null;
            using (ReBuffer buf = new ReBuffer(obtain()) )
            {
                fixed (byte* ptr_buf = buf.buffer)
                {
                    // cnt is passed as the buffer's byte capacity and is read back as the number
                    // of cpp_vector3 points written.
                    int cnt = BUFFER_SIZE;
                    int* exc = (int*)excludes.buffer;
                    int esize = excludes.Length;
                    // Exclusions are read as ints, so the writer length must be a multiple of 4
                    // bytes; otherwise the method throws before calling native code.
                    if (esize % 4 != 0)
                        throw new ArgumentOutOfRangeException(nameof(excludes), $"esize {esize} must be time 4");
                    // Converts bytes to an int count: 12 bytes give 3 excluded entries.
                    esize >>= 2;

                    PathFoundResult ret = (PathFoundResult) NavDll.tile_find_path_buffer(ptr,ctx, ptr_buf, ref cnt,exc,esize);
                    // Failure is tested as a flag bit, so any result containing it returns with a
                    // null path, while other flag combinations still build a path.
                    if ((ret & PathFoundResult.Failure) != 0 )
                        return ret;
                    // A tile path always has one segment: jumpId -1, type 0 and both layers 0.
                    path = new NavCppPath[1];
                    var nav = path[0] = new NavCppPath();
                    nav.jumpId = -1;
                    nav.type = 0;
                    nav.srcLayer = nav.dstLayer = 0;
                    nav.paths = new PathPoint[cnt];
                    // The pooled bytes are reinterpreted as cpp_vector3 records and only x, y and
                    // z are copied into the new PathPoint array before the buffer returns to the
                    // pool.
                    cpp_vector3* sx = (cpp_vector3*) ptr_buf;
                    for (int i = 0; i < cnt; i++)
                    {
                        cpp_vector3 v = sx[i];
                        PathPoint p = new PathPoint
                        {
                            x = v.x,
                            y = v.y,
                            z = v.z,
                        };
                        nav.paths[i] = p;
                    }
                    return ret;
                }
            }


        }

        #endregion


        #region buffer
        /// <summary>
        /// Shared pool of result buffers for all scenes, guarded by locking on the stack itself.
        /// </summary>
        private static readonly Stack<byte[]> buffer_pool = new Stack<byte[]>();
        /// <summary>
        /// 从缓存池获取一块Buffer。
        /// </summary>
        /// <returns>Buffer。</returns>
        private static byte[] obtain()
        {
            lock (buffer_pool)
            {
                // Allocates a new BUFFER_SIZE array only when the pool is empty, so the pool grows
                // to the peak number of buffers in use at once.
                return buffer_pool.Count == 0 ? new byte[BUFFER_SIZE] : buffer_pool.Pop();
            }
        }

        /// <summary>
        /// 将Buffer归还到缓存池。
        /// </summary>
        /// <param name="item">归还的Buffer。</param>
        private static void back(byte[] item)
        {
            lock (buffer_pool)
            {
                // Detects a double return only when the same array is on top of the stack; the
                // array is then logged and not pushed again.
                if (buffer_pool.Count > 0 && buffer_pool.Peek() == item)
                {
                    GlobalLogger.Error($"Internal error. Trying to destroy object that is already released to pool.{item}");
                    return;
                }

                // Buffers are zeroed before reuse, so stale ids or points never reach the next
                // caller.
                System.Array.Clear(item, 0, item.Length);
                buffer_pool.Push(item);   
            }
           
        }

        /// <summary>
        /// Byte size of every pooled buffer: 625 long ids for entity queries, or 5000 bytes of
        /// capacity for path points.
        /// </summary>
        private const int BUFFER_SIZE = 5000;
        #endregion

        /// <summary>
        /// Number of Locker scopes currently open on this scene. It is changed only through
        /// Interlocked and read by do_dispose while it waits.
        /// </summary>
        private int _cntlock;
    }
}
