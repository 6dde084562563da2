/*
 * Runs a navigation path query for an entity and exposes the result through flags that callers
 * poll. AsyncPath is a small disposable value that lazily borrows a Handler from a shared pool and
 * returns it on Dispose, so runners hold it with a using declaration inside their coroutines.
 * Handler.Find copies the entity's id, loop budget, position, radius and target, then hands
 * find_now to ThreadSystem.Run. find_now packs the triangles of matching excluded switchers into a
 * stack buffer, calls the scene's FindPath, and sets path or error before raising isDone in a
 * finally block. Callers wait for isDone, then read error and path.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.mono.mono;
using pure.physic;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using static pure.utils.mathTools.VectorMath;

namespace game.ai.runner
{
    public struct AsyncPath : System.IDisposable
    {
        AsyncPath.Handler _handler;

        /// <summary>
        /// The first access takes a Handler from the pool; later accesses reuse it until Dispose.
        /// </summary>
        internal AsyncPath.Handler finder => _handler ?? (_handler = AsyncPath.Handler.pool.Get());

        public void Dispose()
        {
            if (_handler != null)
            {
                Handler.Back(_handler);
            }

            // Cleared so a repeated Dispose on this value does nothing.
            _handler = null;
        }

        internal class Handler
        {
            internal static readonly ObjectPool<Handler> pool = new ObjectPool<Handler>();

            protected long _id;
            protected Vector3 _start;
            protected Vector3 _destiny;
            protected float _radius;
            protected int _loopAdd;
            protected IList<NavSwitcher_Dll> _excludes;

            internal NavCppPath[] path { get; private set; }

            internal bool error { get; private set; }

            internal bool isDone { get; private set; }

            /// <summary>
            /// Resets the result flags and endpoints before pooling; _id, _radius and _loopAdd are
            /// left as they are because Find overwrites them.
            /// </summary>
            internal static void Back(Handler f)
            {
                f._destiny = Vector3.zero;
                f._start = Vector3.zero;
                f._excludes = null;
                f.path = null;
                f.error = false;
                f.isDone = false;
                pool.Release(f);
            }

            internal Handler Find(IModelEntity entity, Vector3 dst)
            {
                _id = entity.id;
                _loopAdd = entity.data.pathFindLoopAdd;
                findpath(entity.navScene, entity.position, dst, entity.radius);
                return this;
            }

            /// <summary>
            /// The list is kept by reference and read when the query runs; Back drops the
            /// reference.
            /// </summary>
            internal Handler SetExcluds(IList<NavSwitcher_Dll> excludes)
            {
                _excludes = excludes;
                return this;
            }

            private void findpath(game.physic.IPhysicScene sc, Vector3 s, Vector3 e, float r)
            {
                _start = s;
                _destiny = e;
                _radius = r;

                // Without a scene the query fails at once: error and isDone are both set and
                // nothing is scheduled.
                if (sc == null)
                {
                    error = true;
                    isDone = true;
                    return;
                }

                error = false;
                isDone = false;

                ThreadSystem.Run(find_now, sc);
            }

            unsafe private void find_now(game.physic.IPhysicScene sc)
            {
                // A disposed scene ends the call without touching the flags, so isDone stays
                // false.
                if (sc.disposed)
                {
                    return;
                }

                // 1024 bytes hold 256 four-byte ints, which is why the triangle count is capped at
                // 256 below.
                const int BUFFER_SIZE = 1024;
                byte* buff = stackalloc byte[BUFFER_SIZE];
                var writer = new UnsafeByteWriter(buff, BUFFER_SIZE);

                if (_excludes != null)
                {
                    var count = _excludes.Count;
                    var excludeCount = 0;
                    for (var i = 0; i < count; ++i)
                    {
                        var item = _excludes[i];
                        // Only switchers on the same scene as the query contribute triangles; null
                        // or empty triangle arrays are skipped.
                        if (item.navScene != sc)
                        {
                            continue;
                        }

                        var tgls = item.triangles;
                        if (tgls == null || tgls.Length == 0)
                        {
                            continue;
                        }

                        var tglCount = tgls.Length;
                        excludeCount += tglCount;

                        // The total is checked before writing, so the list that would pass 256 is
                        // dropped along with every later one, and the ints written never exceed
                        // the buffer.
                        if (excludeCount > 256)
                        {
                            GlobalLogger.Error(
                                $"exclude triangle size {excludeCount} > {256}");
                            break;
                        }

                        fixed (int* ptr = tgls)
                        {
                            writer.WriteInts(ptr, tglCount);
                        }
                    }
                }

                try
                {
                    var ctx = new PathFindContext
                    {
                        source = _start,
                        destiny = _destiny,
                        radius = _radius,
                        loopAdd = _loopAdd
                    };

                    var found = sc.FindPath(ctx, writer, out var outval);

                    // Success is a bit flag in the result; a success with an empty path still
                    // counts as an error.
                    var success = (found & PathFoundResult.Success) != 0;
                    if (success && outval.Length != 0)
                    {
                        path = outval;
                    }
                    else
                    {
                        error = true;
                    }

                    // On failure an empty open list is only logged, while hitting the search
                    // maximum is logged as an error.
                    if (!success)
                    {
                        if ((found & PathFoundResult.OpenEmpty) != 0)
                        {
                            GlobalLogger.Log(
                                $"entity[{_id}] error: open list empty {_start.ToStringF()}=>{_destiny}");
                        }

                        if ((found & PathFoundResult.ReachMax) != 0)
                        {
                            GlobalLogger.Error(
                                $"entity[{_id}] error: reach max {_start.ToStringF()}=>{_destiny}");
                        }
                    }
                }
                finally
                {
                    // Set in finally so pollers stop waiting even if FindPath throws.
                    isDone = true;
                }
            }

            internal void Log()
            {
                GlobalLogger.Error($"entity[{_id}] Async PathFinding Error : {_start} => {_destiny}");
            }
        }
    }
}
