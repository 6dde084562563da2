using game.manager;
using game.mono.fx;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.firefx
{
    /// <summary>
    /// Attaches a helper that points lightning end points at the bullet's start position once
    /// renderers exist; succeeds at once.
    /// </summary>
    [TreeAttribute("fxb:startlighten", ScriptUsage.All)]
    public sealed class BulletAct_StartLighten : BulletAction
    {
        /// <summary>
        /// Ticks on the main thread until the bullet has at least one attached renderer object,
        /// then detaches itself.
        /// </summary>
        class bullet_light_endposition : IAuxGlobalTick
        {
            bool _exit;
            IBullet _bullet;
            internal Vector3 position;

            void IAuxiliary.SetEntity(IEntity entity)
            {
                _bullet = (IBullet) entity;
            }

            void IAuxiliary.Enter()
            {
                EntityManager.mainThread.Add(this);
            }


            void try_get_light()
            {
                // The pooled lists are returned when the using blocks end.
                using (var spriteLightPool = default(RecycleListVO<BulletRenderer>))
                using (var lightenPool = default(RecycleListVO<Lighten_Dll>))
                {
                    var attached = false;
                    var sprites = spriteLightPool.list;
                    _bullet.GetAttachs(sprites);

                    var arr_lightEnds = lightenPool.list;
                    for (var k = 0; k < sprites.Count; ++k)
                    {
                        var obj = sprites[k].gameObject;
                        // The Unity bool check skips renderers whose GameObject has been
                        // destroyed.
                        if (obj)
                        {
                            attached = true;
                            // The list is cleared per renderer because GetComponentsInChildren
                            // fills the passed list.
                            arr_lightEnds.Clear();
                            obj.GetComponentsInChildren(arr_lightEnds);
                            for (var i = 0; i < arr_lightEnds.Count; ++i)
                            {
                                var light = arr_lightEnds[i];
                                light.fixMode = false;
                                light.endPos = position;
                            }
                        }
                    }

                    // If nothing is attached yet, the helper keeps ticking and tries again next
                    // frame.
                    if (attached)
                        _bullet.Detach<bullet_light_endposition>(this);
                }
            }


            void ITicker.Tick(double now)
            {
                // An exit flagged earlier only unregisters here; this tick still tries the lights
                // once.
                if (_exit) do_exit();

                try_get_light();
            }


            void do_exit()
            {
                EntityManager.mainThread.Remove(this);
            }

            void IAuxiliary.Exit()
            {
                _exit = true;
                do_exit();
            }
        }


        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);

            input.bullet.Attach(new bullet_light_endposition()).position = input.bullet.position;

            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
