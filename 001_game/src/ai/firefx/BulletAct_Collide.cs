/*
 * Sweeps the bullet's movement for hits. Each update tests the segment from the position recorded
 * last time to the bullet's current position, using the configured radius. hit_test gathers
 * candidates through fetch, which combines the sight query with the input's potential targets and
 * filters them by relation, hit proof and dodge. It then adds the survivors to the input's
 * targets, destroys bullets in a round area at the new position, and moves the recorded start
 * forward. The action succeeds when the bullet has stopped or the accumulated count reaches
 * maxCount.
 */
#pragma warning disable 0108

using System.Collections.Generic;
using game.ai.entity;
using game.mono.range;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fxb:collide", ScriptUsage.BULLET)]
    public sealed class BulletAct_Collide : BulletAction
    {
        public float radius;
        public Relation mode;
        /// <summary>
        /// With a value of zero or less, the action completes after its first hit test, because
        /// total is at least zero by then.
        /// </summary>
        public int maxCount;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;

            var bullet = input.bullet;
            // The bullet's own radius is set to the sweep radius. The fly actions in this folder
            // pass bullet.radius to their shield hit test.
            bullet.radius = radius;
            // The recorded position is the start of the first segment, so the first update sweeps
            // from where the bullet stood when the action started.
            ctx.position = bullet.position;

            ctx.total = 0;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {

            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;

            // The stop check comes before the hit test, so nothing is tested on the update where
            // the bullet is already stopped.
            if (bullet.stopped)
            {
                ctx.status = CompStatus.COMPLETE;
            }

            if (ctx.status == CompStatus.RUNING)
            {
                var to = bullet.position;
                // hit_test writes the end point back into ctx.position through the ref. The next
                // update's segment therefore starts where this one ended.
                var count = hit_test(input, ref ctx.position, to);
                ctx.total += count;
                if ( maxCount <= ctx.total)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }

            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
        
        /// <summary>
        /// Fills the list with entities touched by the capsule from src to to. The list then goes
        /// through the filters below in place.
        /// </summary>
        void fetch(FireFxInput input, Vector3 src , Vector3 to, List<IModelEntity> list)
        {
            SightData.GetEnityOnSegment( src , to , radius , list, SightWork.Hit);

            //potentionTargets
            if (input.potentialTargets != null)
            {
                foreach (var entity in input.potentialTargets)
                {
                    var res = SightData.OnSegment( src , to , radius , entity , SightWork.Hit);

                    if ( res)
                    {          
                        list.Add( entity);   
                    }
                }
            }



            // 不符合条件的剔除
            var host = input.host;

            var index = list.Count;
            // The loop walks backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            while (--index >= 0)
            {
                var entity = list[index];
                if (!FireFxInput.IsValid(entity, host, mode, false))
                {
                    list.RemoveAt(index);
                }
            }

            // hit proof filter
            var pos = new HitSearchArea
            {
                position = src
            };

            // A bullet that has not moved gives a zero-length segment with no direction to orient
            // a line, so a round area of the radius is used instead.
            if (to == src)
            {
                pos.sight = new SightData(SightShape.Round, radius, 60, 1, default);
            }
            else
            {
                // The yaw is taken from the travel direction. For example, moving along +x gives a
                // y angle of 90 degrees.
                var orientQuat = Quaternion.LookRotation(to - src, Vector3.up);
                var orient = orientQuat.eulerAngles.y;

                // A line as long as the segment and as thick as the diameter. For example, moving
                // 3 units with a radius of 0.5 gives a length of 3 and a thickness of 1.
                pos.sight = new SightData
                {
                    type = SightShape.Line,
                    radius = (to - src).magnitude,
                    thickness = radius * 2,
                };

                pos.orient = orient;
            }
            

            input.CheckHitProof(list, mode, pos);

            // dodge filter
            input.CheckDodge(list, mode);
            
        }
        
        int hit_test(FireFxInput input, ref Vector3 src , Vector3 to)
        {
            using var temp = new RecycleListVO<IModelEntity>();
            var list = temp.list;
            fetch( input , src , to, list);

            // The count this returns is what accumulates in ctx.total and is compared against
            // maxCount.
            var count = input.AddToTargets(list);

            var pos = new SightAgent
            {
                pos = to,
            };

            var sight = new SightData(SightShape.Round, radius, 60, 1, default);
            FireFxInput.DestroyBullet(input.host , pos, sight);

            // The debug circle is drawn at the segment start, before src is moved forward to the
            // end point.
            draw_render( input, src );
            src = to;

            return count;

        }


        void draw_render( FireFxInput input , Vector3 pos  )
        {
            var runner = input.ctrl as FxFireRunner;
            // Debug ranges are recorded only when sight debugging is on and the controller is an
            // FxFireRunner.
            if ( FxFireRunner.sightMode != SightDebug.None && runner != null)
            {
                runner.searchRanges.Add(new SearchRangeDebuger
                {
                    center = pos,
                    orient = 0,
                    sight = new SightData(SightShape.Round, radius, 60, 1, default),

                });
            }
        }

        class Context : BTContext
        {
            internal Vector3 position;
            internal int total;
        }

    }
}
