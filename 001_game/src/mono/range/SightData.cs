using System;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.physic;
using pure.lua;
using pure.refactor;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using XLua;
using Object = UnityEngine.Object;

namespace game.mono.range
{
    [Serializable]
    [SerializeStruct]
    [LuaCallCSharp]
    [GCOptimize]
    [LuaNameSpace]
    public struct SightData
    {
        const float EPSILON = 0.0000001F;

        public SightShape type; //类型
        public float radius; //半径
        public float angle; //角度
        public float thickness; //线宽

        public float rotate; // 没有暴露在配置中，程序内部使用，为了好看一点
        public Vector3 offset; //偏移量

        [BlackList]
        public bool Equals(SightData rhs)
        {
            // Floats are equal within EPSILON, while offset uses Vector3 ==.
            return type == rhs.type &&
                   Mathf.Abs(radius - rhs.radius) < EPSILON &&
                   Mathf.Abs(thickness - rhs.thickness) < EPSILON &&
                   Mathf.Abs(angle - rhs.angle) < EPSILON &&
                   Mathf.Abs(rotate - rhs.rotate) < EPSILON &&
                   offset == rhs.offset;
        }

        [BlackList]
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            return obj is SightData && Equals((SightData)obj);
        }

        public override int GetHashCode()
        {
            return (((((int)type * 397 ^ radius.GetHashCode()) * 397 ^ thickness.GetHashCode()) * 397 ^
                     angle.GetHashCode()) * 397 ^ offset.GetHashCode()) * 397 ^ rotate.GetHashCode();
        }

        public static bool operator ==(SightData lhs, SightData rhs)
        {
            return lhs.type == rhs.type && Mathf.Abs(lhs.angle - rhs.angle) < EPSILON &&
                   Mathf.Abs(lhs.radius - rhs.radius) < EPSILON &&
                   Mathf.Abs(lhs.thickness - rhs.thickness) < EPSILON &&
                   Mathf.Abs(lhs.rotate - rhs.rotate) < EPSILON &&
                   lhs.offset == rhs.offset;
        }

        public static bool operator !=(SightData lhs, SightData rhs)
        {
            return !(lhs == rhs);
        }

        public static SightData operator *(SightData a, float d)
        {
            // Only the radius is scaled; angle, thickness and offset are kept, and rotate comes
            // back as 0 because the constructor resets it. Example: radius 5 times 2 gives 10, and
            // a 60 degree cone stays 60.
            return new SightData(a.type, a.radius * d, a.angle, a.thickness, a.offset);
        }

        /// <summary>
        /// 判断点是否在线段附近
        /// </summary>
        /// <param name="src">线段起始</param>
        /// <param name="dst">线段终止</param>
        /// <param name="thickness">线段宽度</param>
        /// <param name="p">点</param>
        /// <param name="radius">判断半径，实体周围的阈值</param>
        [BlackList]
        public static bool OnSegment(in Vector3 src, in Vector3 dst, float thickness, Vector3 p, float radius)
        {
            // Only x and z are compared, so y is ignored.
            var pp = new Vector2(p.x, p.z);
            var b = src.ToVec2();
            var c = dst.ToVec2();
            // t is where p projects onto the segment, 0 at src and 1 at dst. Past either end the
            // nearest point is that end, and only radius is allowed there, without half the
            // thickness.
            var t = VectorMath.Dot(pp - b, c - b) / (c - b).sqrMagnitude;
            if (t <= 0)
                return (pp - b).sqrMagnitude < radius.Sqr();
            if (t >= 1)
                return (pp - c).sqrMagnitude < radius.Sqr();
            // Between the ends, half the thickness widens the band. Example: thickness 1 and
            // radius 0.5 accept points up to 1.0 from the line.
            return (pp - (b + t * (c - b))).sqrMagnitude < (radius + thickness * 0.5f).Sqr();
        }

        [BlackList]
        public static bool OnSegment(Vector3 src, Vector3 dst, float thickness, IMovable o, SightWork work)
        {
            if (OnSegment(in src, in dst, thickness, o.position, o.radius)) return true;
            if (!(o is IModelEntity entity)) return false;
            var mc = entity.physic;
            if (mc == null || mc.cylinders == null || mc.cylinders.Count == 0) return false;
            var walls = mc.cylinders;
            for (var i = 0; i < walls.Count; i++)
            {
                var cw = walls[i];
                if ((cw.work & work) == 0) continue;
                if (OnSegment(in src, in dst, thickness, cw.position, cw.radius)) return true;
            }

            return false;
        }

        [BlackList]
        public static void GetEnityOnSegment<T>(Vector3 from, Vector3 to, float thickness, List<T> dst,
            SightWork work) where T : class, IMovable
        {
            var aoi = SceneCenter.aoi;
            if (aoi == null) return;
            var minX = Math.Min(from.x, to.x);
            var minZ = Math.Min(from.z, to.z);
            var maxX = Math.Max(from.x, to.x);
            var maxZ = Math.Max(from.z, to.z);
            // This is the bounding rect of the segment on x and z, widened by thickness. It only
            // narrows the scene query, and OnSegment makes the exact test.
            var area = new Rect(minX, minZ, maxX - minX, maxZ - minZ);
            area = RectMath2F.Extend(area, thickness, thickness);
            // The pooled list is used only inside this block and is handed back when it is
            // disposed.
            using (var recy = default(RecycleListVO<T>))
            {
                var list = recy.list;
                aoi.GetObjectInArea<T>(in area, list);
                for (var i = 0; i < list.Count; i++)
                {
                    var en = list[i];
                    if (OnSegment(from, to, thickness, en, work)) dst.Add(en);
                }
            }
        }

        #region 扇形的碰撞判断

        private static bool detect_line(in SightData sight, in SightAgent a, in SightAgent b)
        {
            var aPos = a.pos.ToVec2();
            var bPos = b.pos.ToVec2();
            // The line cannot reach past rr, so anything farther is rejected before the segment
            // distance is computed.
            var rr = sight.radius + a.radius + b.radius;
            if ((bPos - aPos).sqrMagnitude > rr.Sqr()) return false;
            // The far end is reached by turning forward through orient plus rotate and stretching
            // it to rr. Example: radii 5, 1 and 0.5 give a 6.5 long line, and b is hit within
            // thickness * 0.5 + 0.5 of it.
            var rp = (VectorMath.Rotate(Vector3.forward, a.orient + sight.rotate) * rr).ToVec2() + aPos;
            return VectorMath.SqrDistanceToSegment(bPos, aPos, rp) <= (sight.thickness * 0.5f + b.radius).Sqr();
        }

        private static bool detect_sector(in SightData sight, in SightAgent a, in SightAgent b)
        {
            var angle = sight.angle;
            // angle is the full cone width, so only half is passed on. Example: 60 accepts targets
            // within 30 degrees either side of the facing.
            var radius = sight.radius + a.radius + b.radius;
            var center = a.pos;
            return VectorMath.InSector(b.pos, ref center, a.orient + sight.rotate, angle * 0.5f, radius);
        }

        private static bool detect_circle(in SightData sight, in SightAgent a, in SightAgent b)
        {
            // The radii of both units are added, so bodies that just touch the circle count.
            // Example: 5 + 1 + 0.5 accepts centres up to 6.5 apart.
            var r = sight.radius + a.radius + b.radius;
            return (a.pos - b.pos).ToVec2().sqrMagnitude <= r.Sqr();
        }

        private static Vector3 pan(Vector3 a, float orient, Vector3 off)
        {
            // A zero offset skips the rotation.
            if (off == Vector3.zero) return a;
            return a + VectorMath.Rotate(off, orient);
        }

        private static bool in_sight(in SightData sight, in SightAgent a, in SightAgent b)
        {
            var src = a;
            var dst = b;
            // The offset is turned by the facing, so it stays in front when the unit turns.
            src.pos = pan(a.pos, a.orient, sight.offset);
            // y is zeroed on both sides, so height never affects the test.
            src.pos.y = 0; //把所有实体摆正为站姿来判断
            dst.pos.y = 0;
            switch (sight.type)
            {
                case SightShape.Round:
                    return detect_circle(sight, src, dst);
                case SightShape.Sector:
                    return detect_sector(sight, src, dst);
                case SightShape.Line:
                    return detect_line(sight, src, dst);
                default:
                    // An unknown shape throws instead of returning false.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static bool in_sight(in SightData sight, in SightAgent a, IMovable o, SightWork work)
        {
            var dst = new SightAgent()
            {
                pos = o.position,
                radius = o.radius,
            };
            // The body is tested first. If it misses, any collision cylinder whose work flags
            // overlap the requested work makes the whole unit count.
            if (in_sight(in sight, in a, in dst)) return true;
            if (!fetch_walls(o, out var walls)) return false;
            for (var i = 0; i < walls.Count; i++)
            {
                var cw = walls[i];
                dst.pos = cw.position;
                dst.radius = cw.radius;
                if ((cw.work & work) == 0) continue;
                if (in_sight(sight, a, dst)) return true;
            }

            return false;
        }

        private static bool fetch_walls(IMovable m, out IList<CollideWall> walls)
        {
            walls = null;
            var entity = m as IModelEntity;
            var mc = entity?.physic;
            if (mc == null) return false;
            walls = mc.cylinders;
            // Units without a model or physic give false. An empty cylinder list returns true, but
            // its loop finds nothing.
            return walls != null;
        }

        private static void get_insight_list<T>(in SightData sight, in SightAgent a, IList<T> src,
            ICollection<T> dst,
            SightWork work)
            where T : IMovable
        {
            var dstAgent = new SightAgent();
            for (var i = 0; i < src.Count; i++)
            {
                var dst1 = src[i];
                dstAgent.pos = dst1.position;
                dstAgent.radius = dst1.radius;
                // Matches are appended to dst, which is not cleared. The break below adds a unit
                // at most once per entry in src.
                if (in_sight(in sight, in a, in dstAgent)) dst.Add(dst1);
                else
                {
                    if (!fetch_walls(dst1, out var walls)) continue;
                    for (var j = 0; j < walls.Count; j++)
                    {
                        var cw = walls[j];
                        dstAgent.pos = cw.position;
                        dstAgent.radius = cw.radius;
                        if ((cw.work & work) == 0) continue;
                        if (in_sight(sight, a, dstAgent))
                        {
                            dst.Add(dst1);
                            break;
                        }
                    }
                }
            }
        }

        #endregion


        //构造函数
        public SightData(SightShape t = SightShape.Round, float r = 5f, float a = 60f, float thick = 1f,
            Vector3 off = default)
        {
            type = t;
            radius = r;
            thickness = thick;
            angle = a;
            offset = off;
            rotate = 0;
        }

        //构造函数
        public SightData(int t, float r = 5f, float a = 60f, float thick = 1f, Vector3 off = default)
        {
            type = (SightShape)t;
            radius = r;
            thickness = thick;
            angle = a;
            offset = off;
            rotate = 0;
        }

        /// <summary>
        /// 判断b在以a为参照物的视线范围内
        /// </summary>
        [BlackList]
        public bool InSight(IModelEntity a, IModelEntity b, SightWork work = SightWork.CanSee)
        {
            if (a == null) throw new Exception("sight data: a is null");
            if (b == null) return false;

            var sa = SightAgent.Agent(a);
            // A blinded unit sees nothing, whatever the shape. A null a throws and a null b is
            // simply not seen.
            return (a.buffMode & BuffControlMode.Blind) == 0 &&
                   in_sight(in this, in sa, b, work);
        }

        /// <summary>
        /// 判断b在以a为参照物的视线范围内
        /// </summary>
        [BlackList]
        public bool InSight(in SightAgent a, IMovable en, SightWork work = SightWork.CanSee)
        {
            return in_sight(in this, in a, en, work);
        }

        [BlackList]
        public void GetInsight<T>(in SightAgent a, IList<T> src, ICollection<T> dst, SightWork work) where T : IMovable
        {
            get_insight_list(in this, in a, src, dst, work);
        }

        /// <summary>
        /// 获得以搜索agent为中心的视野内的
        /// </summary>
        [BlackList]
        public void GetInsight<T>(in SightSearch search, ICollection<T> to) where T : class, IMovable
        {
            var aoi = search.aoi;
            if (aoi == null) return;
            // The rect starts as a point at the agent and is grown by Extend.
            var temp = new Rect(search.agent.pos.ToVec2(), Vector2.zero);
            // The query reaches at least searchRange. Otherwise it covers the agent radius plus
            // the sight radius plus a margin of 1. Example: 1 + 5 + 1 = 7, unless searchRange is
            // larger.
            var rang = search.agent.radius + radius + 1;
            if (rang < search.searchRange) rang = search.searchRange;
            temp = RectMath2F.Extend(temp, rang * 2, rang * 2);
            using (var recy = default(RecycleListVO<T>))
            {
                var list = recy.list;
                aoi.GetObjectInArea<T>(in temp, list);
                get_insight_list(in this, in search.agent, list, to, search.work);
            }
        }

        [BlackList]
        public void GetInsight(in SightSearch search, ICollection<IModelEntity> to)
        {
            var aoi = search.aoi;
            if (aoi == null) return;
            var temp = new Rect(search.agent.pos.ToVec2(), Vector2.zero);
            var rang = search.agent.radius + radius + 1;
            if (rang < search.searchRange) rang = search.searchRange;
            temp = RectMath2F.Extend(temp, rang * 2, rang * 2);
            using (var recy = default(RecycleListVO<IModelEntity>))
            {
                var list = recy.list;
                aoi.GetObjectInArea<IModelEntity>(in temp, list);
                get_insight_list(in this, in search.agent,
                    list, to, search.work);
            }
        }

        // 调试用的
        public override string ToString()
        {
            switch (type)
            {
                case SightShape.Round:
                    return $"SD(t:{type}), R:{radius}, OFF:{offset}";
                case SightShape.Sector:
                    return $"SD(t:{type}), R:{radius}, A:{angle}, OFF:{offset}";
                case SightShape.Line:
                    return $"SD(t:{type}), R:{radius}, TH:{thickness}, OFF:{offset}";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
