/*
 * Switches a model entity between manual and automatic operation on every tick, driven by the
 * `auto` flag and the scene's auto settings. Ticks move `_status` through a one-way lifecycle:
 * while Idle it keeps trying to load config, then it waits out a warm-up delay, then it enters
 * Running. In Running it reconciles the entity's `opMode` with the Auto bit and reports each
 * change to Lua. SetEntity must run before the first Tick, because both `_entity` and the cached
 * operation collection `_opc` are read there.
 */
namespace game.ai.client
{
    using game.ai.entity;
    using game.ai.machine;
    using game.lua;
    using game.manager;
    using game.mono.mono;
    using game.scene;
    using pure.stateMachine;
    using pure.ticker;
    using UnityEngine;

    public class Aux_AutoMode : IAuxInternalTick, IAuxiliary, ITicker
    {
        // Fields
        private AutoMode _auto;
        /// <summary>
        /// Seconds of operator inactivity required before switching back to Auto; loaded config
        /// replaces it with a floor of 1.
        /// </summary>
        private double _timeBackAuto = 10f;
        private IModelEntity _entity;

        // Properties
        public AutoMode auto
        {
            get => this._auto;
            set
            {
                if (this._auto != value)
                {
                    this._auto = value;
                    // Any change of the flag resets the recorded last-operation time, which the
                    // back-to-auto delay in update_operate_mode measures from.
                    this._entity.operation.lastOptTime = default;
                }
            }
        }
        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
            _opc = _entity.operation;
        }
        void IAuxiliary.Enter()
        {
        }
        void IAuxiliary.Exit()
        {
        }

        /// <summary>
        /// Leaves `_status` at Idle unless both a running scene and `autoSetting` exist, so Tick
        /// retries every frame. On success it turns the warm-up length into an absolute due time,
        /// e.g. warmUp 3 at entity time 100 gives `_warmDue` 103.
        /// </summary>
        private void tryget_config()
        {
            var scene = SceneManager.running;
            if (scene)
            {
                var config = SceneCenter.autoSetting;
                if (config)
                {
                    _timeBackAuto = Mathf.Max(config.timeBackAuto, 1f);
                    _warmDue = Mathf.Max(config.warmUp, 1f);
                    _enterMode = config.enterMode;

                    _warmDue += _entity.time.time;// 延时后开启
                    _status = status_t.Warm;
                }
            }
        }
        /// <summary>
        /// The checks are separate ifs, not else-if, so config loading, begin and the first mode
        /// update can all happen in one tick once the due time has passed.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_status == status_t.Idle)
            {
                tryget_config();
            }


            if (_status == status_t.Warm && now >= _warmDue)
            {
                begin();
            }

            if (_status == status_t.Running)
            {
                update_operate_mode(now);
            }

        }

        double _warmDue;// 暖机时间
        PlayerAutoMode _enterMode;

        /// <summary>
        /// 开始自动切换
        /// </summary>
        private void begin()
        {
            if (_status == status_t.Warm)
            {
                _status = status_t.Running;
                // Only the Automatic enter mode also turns on auto fight; other modes just start
                // reconciling the mode.
                if (_enterMode == PlayerAutoMode.Automatic)
                {
                    // 开始自动战斗
                    BrigeAutoFight.SetAutoMode(1);
                }
            }
        }

        private bool skilling()
        {
            return _entity.runtimeController.GetParam().GetBool(AIMachineParameter.IS_SKILLING);
        }

        private void update_operate_mode(double now)
        {
            if (_entity.mode == game.mono.data.ActionMode.Dead)
            {
                return;
            }

            // No switch is made while dead or while IS_SKILLING is set, so the mode never flips in
            // the middle of a skill.
            if (skilling())
            {
                return;
            }
         
            // Only the Auto bit of `_auto` counts; with it clear the target is Manual.
            OperateMode target = ((_auto & AutoMode.Auto) == 0) ? OperateMode.Manual : OperateMode.Auto;
            OperateMode current = this._entity.opMode;

            if (target != current)
            {
                // Manual applies at once, but Auto waits for `_timeBackAuto` seconds of
                // inactivity. With 10 seconds and a last operation at 95, now 103 stays manual and
                // now 105 switches.
                if (target != OperateMode.Auto || now - _opc.lastOptTime.time >= _timeBackAuto)
                {
                    _entity.opMode = target;
                    BridgeCallLua.SetOpMode(_entity.id, (int)target);
                }
            }

        }


        /// <summary>
        /// The only assignments move status forward, from Idle to Warm to Running.
        /// </summary>
        private enum status_t
        {
            Idle,
            Warm,
            Running
        }
        // Holds status
        private status_t _status;
        private OperationCollection _opc;
    }
}
