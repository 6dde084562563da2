/*
 * Combines the effects of all buffs attached to an entity and pushes the combined result to the
 * bridge and the renderer. Update walks the entity's attachments every call and lets each modifier
 * interface fold into local accumulators. It forwards a value only when it differs from the one
 * stored last time. Separately, it keeps a source-buff table per control mode and reference-counts
 * animator parameters, so several buffs can share one parameter and it is reset only when the last
 * one is removed.
 */
using System;
using System.Collections.Generic;
using game.lua;
using game.mono.data;
using pure;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.material;
using UnityEngine;

namespace game.ai.entity
{
    public class BuffCollection : IDisposable
    {
        private IModelEntity _entity;
        private int _countColor;
        private bool _forceColor;
        private bool _disposed;
        public bool isPortait;
        public float speedMultiple { get; private set; }
        public BuffControlMode mode { get; private set; }
        public float maxSight { get; private set; }
        public int lockSlots { get; private set; }
        public Relation relation { get; private set; }
        public long relationChangeFrame { get; private set; }
        public double skipHitDuetime { get; set; }
        private readonly Dictionary<BuffControlMode, SourceBuff> _hash = new Dictionary<BuffControlMode, SourceBuff>();
        public static void Remove(IModelEntity entity)
        {
            entity?.DetachAll<IAuxBuff>();
        }
    
        /// <summary>
        /// Walks backwards so that Detach(i) does not shift the indices still to be visited.
        /// </summary>
        public static void Remove(IModelEntity entity, long buffId)
        {
            if (entity == null) return;
            var i = entity.countAttaches;
            while (--i >= 0)
            {
                var e = entity.GetAttachAt(i) as IAuxBuff;
                if (e != null && e.buffId == buffId) entity.Detach(i);
            }
        }

        /// <summary>
        /// Replaces the whole table. Entries whose source tests false are skipped, and a repeated
        /// mode throws from Dictionary.Add.
        /// </summary>
        public void Set(SourceBuff[] list)
        {
            lock (_root)
            {
                if (list == null || list.Length == 0)
                {
                    _hash?.Clear();
                    return;
                }

                _hash.Clear();
                for (var i = 0; i < list.Length; i++)
                    if (list[i].source)
                        _hash.Add(list[i].mode, list[i]);
            }
        }

        public bool TryGet(BuffControlMode m, out SourceBuff buff)
        {
            lock (_root)
            {
                buff = null;
                return _hash != null && _hash.TryGetValue(m, out buff);
            }
        }

        /// <summary>
        /// Must be called before Update, which dereferences _entity. Resets speedMultiple to 1 and
        /// returns this for chaining.
        /// </summary>
        public BuffCollection Set(IModelEntity entity)
        {
            _entity = entity;
            speedMultiple = 1f;
            return this;
        }

        internal void Update()
        {
            // Portrait instances keep their last values and skip all bridge and shader updates.
            if (isPortait)
            {
                return;
            }
            var m = default(BuffControlMode);
            var ignoreMode = default(BuffControlMode);
            var relation = default(Relation);
            var speedMultiple = 1f;
            // With no sight modifier this stays far above 1000, so the sight mask is off.
            var sight = 100000f;
            var lockSlot = 0;
            
            var color = Color.white;
            var countColor = 0;
            var forceColor = false;
            var cf = Color.white;
            IAuxiliary ss;
            for (var i = 0; i < _entity.countAttaches; i++)
            {
                ss = _entity.GetAttachAt(i);
                if (ss is IControlModeModifier) ((IControlModeModifier) ss).Modify(_entity, ref m, ref ignoreMode);
                if (ss is IRelationModifier) ((IRelationModifier) ss).Modify(_entity, ref relation);
                if (ss is ISpeedModifier) ((ISpeedModifier) ss).Modify(_entity, ref speedMultiple);
                if (ss is IColorModifier) ((IColorModifier) ss).Modify(_entity, ref color, ref countColor);
                if (ss is IForceColorModifier) ((IForceColorModifier) ss).Modify(_entity, ref cf, ref forceColor);
                if (ss is ISightModifer) ((ISightModifer) ss).Modify(_entity, ref sight);
                if (ss is ISlotLockModifier) ((ISlotLockModifier) ss).Modify(_entity, ref lockSlot);
            }

            this.speedMultiple = speedMultiple;
            // Bits named by ignoreMode are cleared: m 0b0110 with ignore 0b0010 becomes 0b0100.
            m = (BuffControlMode)((int)m & ~(int)ignoreMode);
            if (mode != m)
            {
                BridgeCallBuff.SetMode(_entity.id, m);
            }

            mode = m;

            // Differences under 0.01 count as no change and do not reach the bridge.
            if (Math.Abs(maxSight - sight) > 0.01f) 
                BridgeCallBuff.SetSightMask(_entity.id, sight < 1000);
            maxSight = sight;

            if (lockSlots != lockSlot) 
                BridgeCallBuff.SetSlotLock(_entity.id, lockSlot);
            lockSlots = lockSlot;
            
            if (relation != this.relation)
            {
                relationChangeFrame = _entity.time.frame;
                this.relation = relation;
            }

            // The buff color is pushed only when the number of contributors changes, not when only
            // the blended color does.
            if (_countColor != countColor)
            {    
                _countColor = countColor;
                new SetShaderPropertyColorJob().Call(_entity, ShaderProperty.BuffColor, color);
            }

            if (_forceColor != forceColor)
            {
                new SetShaderPropertyColorJob().Call(_entity, ShaderProperty.ForceColor, cf);
                new SetShaderKeywordEnabledJob().Call(_entity, ShaderProperty.KForceColorOn, forceColor);
                // A forced color moves the material to render queue 3000 while it is on and back
                // to 2000 when it is off.
                new SetShaderPropertyFloatJob().Call(_entity, ShaderProperty.RenderQueue, forceColor ? 3000 : 2000);
                _forceColor = forceColor;
            }
        }
        
        struct AnimEntry
        {
            internal AnimatorControllerParameterType type;
            /// <summary>
            /// usage counts how many Add calls share this type and name.
            /// </summary>
            internal int name, usage;
        }

        private readonly List<AnimEntry> _anims = new List<AnimEntry>();

        private readonly object _root = new object();
        
        /// <summary>
        /// Only sets the disposed flag, under the lock.
        /// </summary>
        private void do_dispose()
        {
            lock (_root)
            {
                if (!_disposed)
                {
                    _disposed = true;
                }
            }
        }

        ~BuffCollection()
        {
            do_dispose();
        }
        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }

        public void Add(AnimatorControllerParameterType type, int name, float val)
        {
            lock (_root)
            {
                for (var i = 0; i < _anims.Count; i++)
                {
                    var it = _anims[i];
                    if (it.type != type || it.name != name) continue;
                    // AnimEntry is a struct and the list indexer returns a copy, so the changed
                    // copy must be written back.
                    it.usage++;
                    _anims[i] = it;
                    return;
                }

                var add = new AnimEntry {type = type, name = name, usage = 1};
                _anims.Add(add);
                // The value is applied only by the first Add; later Adds for the same parameter
                // only raise the count.
                new AnimatorSetJob().Call(_entity, name, type, val);
            }
        }

        public void Remove(AnimatorControllerParameterType type, int name)
        {
            lock (_root)
            {
                for (var i = 0; i < _anims.Count; i++)
                {
                    var it = _anims[i];
                    if (it.type != type || it.name != name) continue;
                    it.usage--;
                    if (it.usage > 0)
                    {
                        _anims[i] = it;
                        return;
                    }

                    // The last user is gone, so the parameter is reset: triggers set the Block int
                    // to 0, and other types get 0.
                    _anims.RemoveAt(i);
                    if (type == AnimatorControllerParameterType.Trigger)
                    {
                        new AnimatorSetJob().SetInt(_entity, AnimatorType.Block, 0);
                    }
                    else
                    {
                        new AnimatorSetJob().Call(_entity, name, type, 0f);
                    }
                    
                    return;
                }
            }
        }
    }
}
