/*
 * Describes one running fire effect as a behaviour-tree runner. It holds the attack data, host,
 * preset target and position, time scale and hit counts, and creates bullets through CreateBullet,
 * each of which points back through IBullet.controller.
 */
namespace game.ai.firefx {
    using System.Collections.Generic;
    using game.ai.entity;
    using game.ai.machine.vo;
    using pure.behavior;
    using pure.ticker;
    using pure.utils.timeScale;
    using UnityEngine;

    public interface IFireFxControl : IBTRunner, IRunner, System.IDisposable {
        bool bulletUnlocked {get;set;}

        double startTime { get; set; }

        bool breakale {get;set;}
        int fxIndex { get; }
        int maxTargets { get; }
        float fireRangeMul { get; }
        TimeScale presetTimeScale { get; }
        IAttackSource fxSource { get; }
        AttackVO vo { get; }
        IModelEntity host { get; }
        IModelEntity presetTarget { get; set; }
        FireFxEnirorment enirorment { get; }

        long skill { get; }
        Vector3 targetPos { get; set; }

        /// <summary>
        /// 可能命中的目标集合
        /// </summary>
        IModelEntity[] potentialTargets { get; }
        int totalHitCount { get; }
        IDictionary<long,int> bulletBounceTargets {get;}
        
        IDictionary<long,int> targetHit {get;}

        bool isDisposed { get; }
        /// <summary>
        /// Takes the attack data and an index and returns an IFireFxControl, so further calls can
        /// be chained onto the result.
        /// </summary>
        IFireFxControl SetVO(AttackVO vo, int idx);
        TimeScale GetTimeScale(double now);
        void AddTimeScale(TimeScaleData item);
        void PopTimeScale();
        IBullet CreateBullet(BulletEmitBase emitter);
    }



}
