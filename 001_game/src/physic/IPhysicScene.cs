/*
 * Contract for a navigation and physics scene. It covers pathfinding, raycasts, surface, normal
 * and passability queries, terrain and jump-path settings, and per-frame agent updates, along with
 * matrices and orientation conversions between world and local space. It is disposable and exposes
 * a disposed flag that callers can check before use. NavType separates static scenes from dynamic
 * ones.
 */
using game.ai.entity;
using game.ai.firefx;
using pure.physic;
using pure.refactor.serialize;
using System.Collections.Generic;
using UnityEngine;

namespace game.physic {

    public interface IPhysicScene : System.IDisposable {
        short layer { get; }
        bool dynamic { get; }
        bool disposed { get; }
        Transform transform { get; }
        Matrix4x4 worldToLocal { get; }
        Matrix4x4 localToWorld { get; }

        /// <summary>
        /// The outcome comes back as a PathFoundResult and the path segments through an out array;
        /// the second overload also takes an UnsafeByteWriter of exclusions.
        /// </summary>
        PathFoundResult FindPath(PathFindContext ctx, out NavCppPath[] path);
        PathFoundResult FindPath(PathFindContext ctx, UnsafeByteWriter excludes, out NavCppPath[] path);
        bool HeightMap();
        void Update();
        bool Raycast(Ray ray, out Vector3 hit, out int triangle);
        bool GetLocationInfo(ref NavLocationInfo info);
        Vector3 GetSurface(Vector3 position);
        Vector3 GetNormal(Vector3 position);
        bool GetPassable(Vector3 pos);
        bool Rayblock(Vector3 src, Vector3 dst, float radius, out Vector3 pos, out int lyoff);
        bool TryPush(Vector3 local_pos, Vector3 world_dir, float radius, float length, out Vector3 dst);
        bool TryScreenPassable(Vector3 src, Vector3 dir, float length, out Vector3 dst);
        bool GetTriangle(Vector3 pos, out int triangle);
        bool SetTerrainMode(int triangle, TerrainMode mode);
        bool SetTerrainMode(int[] triangles, int size, TerrainMode mode);
        bool TryFindJumpPath(Vector3 pos, ref NavCppJumPath path);
        bool GetJumpPathById(int pathId, NavJumpDir dir, out NavCppJumPath path);
        bool SetJumpPathPolicy(int path, NavDirection dir);
        /// <summary>
        /// pos and tri are passed by ref, so the caller's start point and triangle are updated in
        /// place; the second overload adds a radius.
        /// </summary>
        bool TryGetNearestPassablePosition(ref Vector3 pos, ref int tri);
        bool TryGetNearestPassablePosition(ref Vector3 pos, ref int tri, float radius);
        void UpdateAgents(double now, IList<IModelEntity> entities, IList<IBullet> bullets, IList<CollideWall> walls);
        /// <summary>
        /// Converts orientation values between world and local frames, the angular counterparts of
        /// worldToLocal and localToWorld.
        /// </summary>
        float WorldToLocalOrient(float val);
        float LocalToWorldOrient(float val);
        bool FindCameraPosition(ref Vector3 pos, Vector3 lookat);
    }

    public enum NavType {
        Static,
        Dynamic,
    }

}
