/*
 * Host-side data auxiliary for the controlled entity: it supplies fixed hit-reaction flags, tracks
 * the entity's action mode, mirrors the focus target to Lua and keeps the animator's attack-mode
 * flag in step. Each tick first syncs mode changes through on_enter_mode, which stamps the entry
 * time into _modeTime. It then reports focus changes and drops the attack flag after a quiet
 * period. Reading active also syncs the mode, so the enter hooks can run outside Tick. SetEntity
 * must come before Enter and Tick.
 */
using game.ai.entity;
using game.ai.machine;
using game.lua;
using game.manager;
using game.mono;
using game.mono.data;
using pure.stateMachine;
using pure.ticker;
using pure.utils.animation;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_Host : DataAuxilary, IAux_Data, IAuxInternalTick
    {
        bool IAux_Data.canPush => true;
        bool IAux_Data.canHitFly => true;
        bool IAux_Data.showBloodFly => true;
        HitMode IAux_Data.hitMode => HitMode.Hit;
        float IAux_Data.dieAwayPossibility => 0;

        public AssistData assist { get; private set; }

        public int pathFindLoopAdd { get; private set; }
        public bool executed { get; private set; }
        IModelEntity _entity;
        /// <summary>
        /// Entry time for each ActionMode, indexed by its integer value, so every mode's value must
        /// stay below 20.
        /// </summary>
        private readonly double[] _modeTime = new double[20];
        private ActionMode _mode;
        const int ANIT_HIT = 4;
        private bool _isAttacking;
        public double enterAttackTime { get; private set; }

        void IAux_Data.EnterAttack()
        {
            if (!_isAttacking)
            {
                _isAttacking = true;
                new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 1);
            }
            // This is refreshed on every call, so repeated attacks keep postponing the reset in
            // Tick.
            enterAttackTime = _entity.time.time;
        }
        
        public int careerId
        {
            get { return BridgeCallEntity.careerId; }
        }

        public bool active
        {
            get
            {
                update_mode();
                return _mode != ActionMode.Dead;
            }
        }

        public override void SetEntity(IEntity en)
        {
            _entity = (IModelEntity) en;
            _entity.Attach(new Aux_SkillLocate());
            _entity.antiHit.SetBase(ANIT_HIT);
        }

        public override void Enter()
        {
            var autoSetting = SceneCenter.autoSetting;
            assist = autoSetting ? autoSetting.followData : AssistData.defaultV;
            pathFindLoopAdd = autoSetting ? autoSetting.playerPathFindLoopAdd : 0;
        }

        void ITicker.Tick(double now)
        {
            update_mode();
            update_focus();

            // Ten units of entity time without EnterAttack clear the animator flag.
            if (_isAttacking && now - enterAttackTime > 10)
            {
                _isAttacking = false;
                new AnimatorSetJob().SetInt(_entity, AnimatorType.AttackMode, 0);
            }
        }

        private TargetCollection.Slot _focus;

        private void update_focus()
        {
            var slot = _entity.targets.GetSlot(TargetType.HostFocus);
            // Lua is told only when the slot changes; with no entity it receives id -1 and type 0.
            if (slot.id != _focus)
            {
                _focus = slot;
                var o = (ISceneObject) slot.entity;
                var id = o?.id ?? -1;
                var t = o?.entityType ?? 0;
                BridgeCallLua.SetFocus(id, (int) t);
            }
        }

        private void update_mode()
        {
            var actionMode = _entity.mode;
            if (actionMode == _mode) return;
            on_exit_mode(_mode);
            _mode = actionMode;
            on_enter_mode(_mode);
        }

        public Relation GetRalationTo(IModelEntity target)
        {
            if (target == null || !target.active) return Relation.None;
            // For NPC-typed targets the Broken flag wins over the Npc flag, and a target with
            // neither flag counts as None.
            if ((target.entityType & EntityType.Npc) != 0)
            {
                var npt = target.npcType;
                if ((npt & NpcType.Broken) != 0) //破损物体攻击陷阱
                {
                    return Relation.Enemy;
                }

                if ((npt & NpcType.Npc) != 0)
                {
                    return target.relation;
                }

                return Relation.None;
            }

            if (target != _entity)
                return target.relation;
            return Relation.Self;
        }

        //相对时间, 毫秒, 从entity创建到现在的时间
        public void SetModeTime(ActionMode m, double time)
        {
            // Setting _mode as well means update_mode then sees no change, so on_enter_mode
            // neither overwrites this time nor runs its Dead or Execute cases.
            _modeTime[(int) m] = time;
            _mode = m;
            _entity.mode = m;
        }

        public double GetModeTime(ActionMode m)
        {
            return _modeTime[(int) m];
        }

        private void on_enter_mode(ActionMode val)
        {
            _modeTime[(int) val] = _entity.time.time;
            switch (val)
            {
                case ActionMode.Dead:
                    // Dying clears the host focus, and the next update_focus reports that to Lua.
                    _entity.targets.Set(TargetType.HostFocus, null);
                    break;
                case ActionMode.Execute:
                    // Nothing here clears this, so it stays true after the mode leaves Execute.
                    executed = true;
                    break;
            }
        }

        private void on_exit_mode(ActionMode val)
        {
        }
    }
}
