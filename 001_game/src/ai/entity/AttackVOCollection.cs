/*
 * Queues attacks for one entity: current is the attack in progress and next is the one waiting to
 * replace it. Add decides whether an incoming attack may take the next slot. The skill-locate
 * calls attach a target position and a Lua callback to next, and TryGet promotes next to current.
 * Lock blocks Add until TryGet, Unlock or Clear is called.
 */
using game.ai.client;
using game.ai.machine.vo;
using UnityEngine;
using XLua;
using pure.database.kv;

namespace game.ai.entity
{
    public class AttackVOCollection
    {
        public AttackVO current { get; private set; }
        public AttackVO next { get; private set; }
        public int breakFrame { get; private set; }
        public bool locked { get; private set; }
        public bool uilocating { get; set; }
        public bool aborting { get; set; }
        public bool stopCameraLock { get; set; }
        
        private Action_SkillLocate _info;
        private LuaFunction _cb;
        
        /// <summary>
        /// Last combo time per key; Clear leaves it untouched.
        /// </summary>
        private HashMap<int, double> _prevcombotime = new HashMap<int, double>();

        public void Add(AttackVO vo)
        {
            if(locked) return;
            // A queued attack that is not ready yet is dropped in favour of the new one.
            if (next != null && !next.ready)
            {
                kill_next();
            }
            
            // With no current attack, or one that is not ready, the new attack simply becomes
            // next.
            if (current == null || !current.ready)
            {
                next = vo;
            }
            else
            {
                // Against a ready current attack, only an attack that can break it, or a combo, is
                // queued, and breakFrame counts each break. Any other attack is ignored.
                if (vo.source.canBreak(current.source) > 0)
                {
                    next = vo;
                    breakFrame++;
                }
                else if (vo.fireMode == FireMode.Combo)
                {
                    // A combo does not replace a queued attack that outranks it.
                    if (next != null && (vo.source.canBreak(next.source) < 0))
                    {
                        return;
                    }
                    next = vo;
                }
            }

            if (next != null)
            {
                next.Fetch(ref _info);
            }
        }

        public void Remove(long uuid)
        {
            if (current != null && current.uuid == uuid)
            {
                current.done = true;
                current = null;
            }

            if (next != null && next.uuid == uuid)
            {
                next.done = true;
                next = null;
                _info.Clear();
            }
        }

        public void Abort()
        {
            SetLocationInfo(_info, Vector3.zero, true);
        }
        
        public void SetLocateAction(Action_SkillLocate a, LuaFunction cb)
        {
            // Without a valid locate action, no callback is kept.
            if(!a) cb = null;
            _info = a;
            _cb = cb;
        }

        public void SetLocationInfo(Action_SkillLocate info, Vector3 pos, bool done)
        {
            // A completed abort always reports the zero position.
            if(aborting && done) pos = Vector3.zero;
            // Kept in a local because kill_next clears _cb, and the callback must still fire when
            // an abort ends.
            var cb = _cb;
            // Applies only while the located skill is still the queued one; an attack that has
            // since replaced next is not touched.
            if (next != null && next.skillId == info.skillId)
            {
                next.position = pos;
                if (done && aborting)
                {
                    kill_next();
                    aborting = false;
                }
                else
                {
                    next.type = FireLocation.AssignPosition;
                    if (done)
                    {
                        next.MarkReady();
                        aborting = false;
                    }
                }
            }

            if (done && cb != null)
            {
                cb.Action(info, pos);
                _cb = null;
            }

            if (done)
            {
                _info.Clear();
            }
        }

        public Action_SkillLocate GetLocationInfo()
        {
            return _info;
        }

        public void Force(AttackVO vo)
        {
            next = vo;
            breakFrame++;
        }

        private void kill_next()
        {
            next = null;
            _info.Clear();
            _cb = null;
        }

        /// <summary>
        /// Unlocks and promotes next even when it is null; in that case current becomes null and
        /// false is returned.
        /// </summary>
        public bool TryGet(out AttackVO vo)
        {
            locked = false;
            var prev = current;
            vo = next;
            current = vo;
            kill_next();
            if (vo != null) vo.prev = prev;
            return vo != null;
        }

        public void Lock()
        {
            locked = true;
            kill_next();
        }

        public void Unlock()
        {
            locked = false;
            stopCameraLock = false;
        }

        public void DeleteCurrent()
        {
            current = null;
            stopCameraLock = false;
        }
        
        public void Clear()
        {
            locked = false;
            current = null;
            aborting = false;
            kill_next();
            stopCameraLock = false;
        }

        public bool TryGetComboTime(int key, out double time)
        {
            return _prevcombotime.TryGet(key, out time);
        }

        public void SetComboTime(int key, double now)
        {
            _prevcombotime[key] = now;
        }
    }
}
