/*
 * Defines a bullet as a moving, rotating, scaling, ticking, disposable entity that is also an
 * IBulletLauncher, so one bullet can be passed as the launcher argument when another bullet's Init
 * runs. It links back to its IFireFxControl and host and carries its own time scale with add and
 * pop calls. It also records per-target counts in a long-to-int map, the same shape as the
 * controller's targetHit and bulletBounceTargets.
 */
using game.ai.entity;
using game.physic;

namespace game.ai.firefx {
    using pure.stateMachine;
    using pure.utils.timeScale;
    using pure.ticker;
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public interface IBullet
            : IBulletLauncher
            , IMovable
            , IRotatable
            , IComplexEntity
            , ITicker
            , IDisposable
            , IScalable
    {
        bool playing { get; set; }
        bool stopped { get; set; }
        FireFxEnirorment enirorment { get; set; }
        Vector3 prevPosition { get; }
        bool isFlyBullet { get; set; }
        bool debuging { get; set; }
        Vector3 groudPosition { get; set; }
        float delay { get; set; }
        TimeScaleType delayScaleType { get; set; }

        OrientMode orientMode{get;set;}
        
        Vector3 destinty { get; set; }

        bool visible { get; set; }

        int index { get; set; }
        int cntSibling { get; set; }
        int cntBounce { get; set; }

        IModelEntity target { get; set; }
        IFireFxControl controller { get; }
        IModelEntity host { get; }
        TimeScale timeScale { get; }
        TimeScaleType timeScaleType { get; }
        List<IBulletRenderModifier> modifiers { get; }
        IDictionary<long, int> targetHit { get; }
        void AddTimeScale(TimeScaleData val);
        void PopTimeScale();
        void Init(BulletEmitBase emit, IBulletLauncher launcher, FireFxInput input, FireFxOutput output);
        void Start();
    }
}
