/*
 * Plays a skill's fire effect on a 3D portrait when a skill path is set as this component's string
 * value, then raises a string event carrying the component's name when the effect completes.
 * SetValue stores the path and, if it changed, tears down any running effect, loads the fire data
 * by the path's file name and, when found, builds a UIFireHero on the graphic's render target,
 * adds it to the ticker heap and starts a UIFireRunner. Each Update stamps game time on the
 * complex entities in the heap, executes the heap, then ticks the runner with system time.
 * Completion clears the skill and the runner and hero before notifying listeners; disabling
 * disposes everything in the heap.
 */
using System;
using XLua;
using game.ai.firefx;
using pure.ticker;
using pure.utils;
using pure.utils.events;
using pure.utils.fileTools;
using pure.utils.animation;
using game.ai.machine.vo;
using game.ai.entity;
using pure.assetdb;
using pure.stateMachine;
using pure.ui;

namespace game.ui
{
    public abstract class UISkillPlayer_Dll : UnityEngine.EventSystems.UIBehaviour, IUIElement, IValueField<string>,
        IUIComplete, ILuaEvent, IEntityTicker
    {
        #region api

        public Graphic3D graphic;


        /// <summary>
        /// Invoked with this component's name once a played effect completes; listeners may be C#
        /// delegates or Lua functions cast to Action&lt;string&gt;.
        /// </summary>
        private readonly SimpleEvent<string> _events = new SimpleEvent<string>();

        /// <summary>
        /// Holds the hero plus any entity added through IEntityTicker; Update executes it every
        /// frame.
        /// </summary>
        private readonly TickerHeap _heap = new TickerHeap();
        /// <summary>
        /// Non-null only while an effect plays; remove_control disposes it and sets it back to
        /// null, as it does for _hero.
        /// </summary>
        private UIFireRunner _runner;
        private IModelEntity _hero;
        /// <summary>
        /// Skill file path; reset to empty on completion and on disable, so setting the same path
        /// again counts as a change and replays.
        /// </summary>
        private string _skill;

        protected void Update()
        {
            // The runner is driven by system time while heap entities are driven by game time.
            var sys_t = SystemTime.GetTime();
            var t = GameTicker.GetTime();
            // Entity times are stamped before Execute so every entity runs with the same frame
            // time.
            foreach (var tickerObj in _heap)
            {
                var en = tickerObj as IComplexEntity;
                if (null != en)
                {
                    en.time = t;
                }
            }

            _heap.Execute(t.time);

            if (null != _runner)
            {
                _runner.Tick(sys_t);
            }
        }


        string IUIElement.name => name;
        UnityEngine.Transform IUIElement.transform => transform;

        /// <summary>
        /// The hero is given this component as its ticker, so entities registered through it are
        /// added here and ticked by Update.
        /// </summary>
        T IEntityTicker.Add<T>(T t)
        {
            _heap.Add(t);
            return t;
        }

        T IEntityTicker.Remove<T>(T t)
        {
            _heap.Remove(t);
            return t;
        }

        /// <summary>
        /// Disposes every heap object as an IEntity and empties the heap before remove_control
        /// tears down the runner.
        /// </summary>
        private void internal_dispose()
        {
            _heap.Foreach(o =>
            {
                ((IEntity)o).Dispose();
            });
            _heap.Clear();

            remove_control();
        }


        private void internal_play(FireFxRoot fire)
        {
            var avatarImage3D = graphic as AvatarImage3D_Dll;
            // A graphic that is not an AvatarImage3D_Dll yields null here, so OnFire is skipped
            // and the hero receives a null avatar.
            if (avatarImage3D && null != avatarImage3D)
            {
                avatarImage3D.OnFire();
            }

            var targetTran = graphic.renderTarget;

            _hero = new UIFireHero(targetTran, avatarImage3D);
            _hero.ticker = this;
            _hero.Attach(new Aux_UIFireData());

            _hero.buffCollection.isPortait = true;

            _heap.Add(_hero);
            // Target point is one unit in front of the render target along its own forward axis.
            var pos = targetTran.transform.position + targetTran.transform.rotation * UnityEngine.Vector3.forward;
            var environ = new FireFxEnirorment
            {
                space = graphic.space,
                layer = graphic.cullMask,
                display = FireDisplay.Demo,
                fightable = false,
                forceLayer = true
            };
            _runner = new UIFireRunner(_hero, fire, this).Set(environ);
            _runner.targetPos = pos;
            // The runner is tagged with the hero's runtime id.
            _runner.runnerId = _hero.runtimeId;
            var atkInfo = new AttackVO(new UIFireSource(_skill), true, AttackVoInfoType.SimpleInfo);
            _runner.SetVO(atkInfo, 0);
            _runner.completeEvent.AddListener(on_fire_complete);
        }

        private void internal_play()
        {
            // Any previous effect is always stopped first, so an empty skill or missing fire data
            // simply leaves nothing playing and raises no event.
            remove_control();

            if (graphic && graphic.renderTarget
                        && !string.IsNullOrEmpty(_skill)
                        && TreeFileUtils.TryGet(FileTools.GetFileName(_skill), out FireFxRoot fireData))
            {
                // Data is looked up by file name only, but the full path is recorded on it.
                fireData.sourceFile = _skill;
                internal_play(fireData);
            }
        }

        private void on_fire_complete()
        {
            // Cleared before notifying, so a listener that sets the same skill again will replay
            // it.
            _skill = string.Empty;
            remove_control();
            _events.Invoke(name);
        }

        private void remove_control()
        {
            if (null != _runner)
            {
                // The completion listener is removed before disposal so a disposed runner cannot
                // call back into this component.
                if (null != _runner.completeEvent)
                {
                    _runner.completeEvent.RemoveListener(on_fire_complete);
                }

                _runner.Dispose();
                _runner = null;
            }

            if (null != _hero)
            {
                _heap.Remove(_hero);
                _hero.Dispose();
                _hero = null;
            }

            // Remaining complex entities are only marked for disposal here; they stay in the heap.
            foreach (var tickerObj in _heap)
            {
                var en = tickerObj as IComplexEntity;
                if (null != en)
                {
                    if (!en.isDisposed)
                    {
                        en.MarkWillDispose();
                    }
                }
            }

            var gar = graphic as AvatarImage3D_Dll;

            // For avatar graphics the animator's Block integer parameter is reset to 0.
            if (null != gar)
            {
                new AnimatorSetJob().Call(gar.anim.main, AnimatorType.Block,
                    UnityEngine.AnimatorControllerParameterType.Int, 0);
            }
        }

        #endregion

        #region unity

        protected override void OnDisable()
        {
            base.OnDisable();

            internal_dispose();
            // Cleared after disposal so re-enabling does not count an old value as already set.
            _skill = string.Empty;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            RemoveAllListeners();
        }

        #endregion

        #region interface

        void IValueField<string>.SetValue(string val)
        {
            // Null is treated as empty; an unchanged value is ignored, and changing to empty just
            // stops the current effect.
            if (null == val)
            {
                val = string.Empty;
            }

            if (_skill != val)
            {
                _skill = val;
                internal_play();
            }
        }

        string IValueField<string>.GetValue()
        {
            return _skill;
        }


        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(Action<string> action)
        {
            _events.AddListener(action);
        }

        public void AddListener(LuaFunction call)
        {
            _events.AddListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(Action<string> action)
        {
            _events.RemoveListener(action);
        }

        #endregion
    }
}
