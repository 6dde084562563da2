/*
 * Fire-effect runner for UI previews. SetSpace builds an environment from a transform: its layer,
 * forced layer, not fightable, demo display. Set takes a ready environment instead, and both
 * return the runner for chaining. Bullets use the ticker given to the constructor and start
 * playing. Disposal disposes host only when disposing is true.
 */
using System;
using game.ai.entity;
using game.ai.firefx;
using pure.ticker;
using UnityEngine;

namespace game.ui
{
    internal class UIFireRunner : FxFireRunner
    {
        private IEntityTicker _ticker;

        public UIFireRunner(IModelEntity en, FireFxRoot comp,IEntityTicker ps) : base(en, comp)
        {
            _ticker = ps;
        }

        public UIFireRunner SetSpace(Transform world)
        {
            // The layer comes from the given transform's object, and forceLayer is set.
            enirorment = new FireFxEnirorment()
            {
                layer = world.gameObject.layer,
                space = world,
                fightable = false,
                forceLayer = true,
                display = FireDisplay.Demo
            };
            return this;
        }

        public UIFireRunner Set(FireFxEnirorment e)
        {
            enirorment = e;
            return this;
        }

        public override IBullet CreateBullet(BulletEmitBase emit)
        {
            return new game.ai.firefx.Bullet(root, emit)
            {
                ticker = _ticker,
                playing = true,
            };
        }
        
        private void DisposeSelf(bool disposing)
        {
            if (host != null & disposing)
            {
                host.Dispose();
            }
        }

        protected override void DoDispose(bool disposing)
        {
            // Already disposed runners skip both host disposal and the base teardown.
            if (!isDisposed)
            {
                DisposeSelf(disposing);
                base.DoDispose(disposing);
            }
        }
    }
}
